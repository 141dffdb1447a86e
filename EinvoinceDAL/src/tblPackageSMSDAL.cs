/*
 * Repository for tblPackageSMS rows; it only passes its database factory to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblPackageSMSDAL : IRepositoryBase<tblPackageSMS>
    {
    }

    public class tblPackageSMSDAL : RepositoryBase<EinvoinceEntities, tblPackageSMS>, ItblPackageSMSDAL
    {
        public tblPackageSMSDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
