/*
 * Repository for tblLogInvoiceByCus rows; it adds no members and leaves all work to RepositoryBase
 * and its database factory.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblLogInvoiceByCusDAL : IRepositoryBase<tblLogInvoiceByCus>
    {
    }

    public class tblLogInvoiceByCusDAL : RepositoryBase<EinvoinceEntities, tblLogInvoiceByCus>, ItblLogInvoiceByCusDAL
    {
        public tblLogInvoiceByCusDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
