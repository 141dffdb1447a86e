/*
 * Repository for tblPackage rows; every operation comes from RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblPackageDAL : IRepositoryBase<tblPackage>
    {
    }

    public class tblPackageDAL : RepositoryBase<EinvoinceEntities, tblPackage>, ItblPackageDAL
    {
        public tblPackageDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
