/*
 * Repository for tblLogInvoice rows; nothing is declared beyond the base types and a constructor
 * forwarding the factory.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblLogInvoiceDAL : IRepositoryBase<tblLogInvoice>
    {
    }

    public class tblLogInvoiceDAL : RepositoryBase<EinvoinceEntities, tblLogInvoice>, ItblLogInvoiceDAL
    {
        public tblLogInvoiceDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
