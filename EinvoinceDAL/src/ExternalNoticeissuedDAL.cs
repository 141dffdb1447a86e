/*
 * Repository for ExternalNoticeissued over EinvoinceEntities. Its constructor only forwards the
 * database factory.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class ExternalNoticeissuedDAL : RepositoryBase<EinvoinceEntities, ExternalNoticeissued>, IExternalNoticeissuedDAL
    {
        public ExternalNoticeissuedDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IExternalNoticeissuedDAL : IRepositoryBase<ExternalNoticeissued>
    {
    }
}
