/*
 * Repository for tblIvoiceTempt; the empty interface and constructor pass everything to
 * RepositoryBase with the given database factory.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblIvoiceTemptDAL : IRepositoryBase<tblIvoiceTempt>
    {
    }

    public class tblIvoiceTemptDAL : RepositoryBase<EinvoinceEntities, tblIvoiceTempt>, ItblIvoiceTemptDAL
    {
        public tblIvoiceTemptDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
