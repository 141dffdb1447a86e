/*
 * Repository for tblLogInvoiceDetail rows; the interface is empty and the class only forwards its
 * database factory to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblLogInvoiceDetailDAL : IRepositoryBase<tblLogInvoiceDetail>
    {
    }

    public class tblLogInvoiceDetailDAL : RepositoryBase<EinvoinceEntities, tblLogInvoiceDetail>, ItblLogInvoiceDetailDAL
    {
        public tblLogInvoiceDetailDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
