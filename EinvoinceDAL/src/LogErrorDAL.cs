/*
 * Repository for LogError rows. The constructor only forwards the EinvoinceEntities factory to
 * RepositoryBase, and the interface adds nothing.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class LogErrorDAL : RepositoryBase<EinvoinceEntities, LogError>, ILogErrorDAL
    {
        public LogErrorDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ILogErrorDAL : IRepositoryBase<LogError>
    {
    }
}
