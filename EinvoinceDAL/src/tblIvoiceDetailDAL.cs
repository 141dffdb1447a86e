/*
 * Repository for tblIvoiceDetail rows; neither type adds members, and all work is left to
 * RepositoryBase and its database factory.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblIvoiceDetailDAL : IRepositoryBase<tblIvoiceDetail>
    {
    }

    public class tblIvoiceDetailDAL : RepositoryBase<EinvoinceEntities, tblIvoiceDetail>, ItblIvoiceDetailDAL
    {
        public tblIvoiceDetailDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }

}
