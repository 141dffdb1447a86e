/*
 * Repository for District over EinvoinceEntities, adding nothing to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class DistrictDAL : RepositoryBase<EinvoinceEntities, District>, IDistrictDAL
    {
        public DistrictDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IDistrictDAL : IRepositoryBase<District>
    {
    }
}
