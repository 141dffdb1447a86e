/*
 * Repository for HistorySendEmaill over EinvoinceEntities, adding nothing to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class HistorySendEmaillDAL : RepositoryBase<EinvoinceEntities, HistorySendEmaill>, IHistorySendEmaillDAL
    {
        public HistorySendEmaillDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IHistorySendEmaillDAL : IRepositoryBase<HistorySendEmaill>
    {
    }
}
