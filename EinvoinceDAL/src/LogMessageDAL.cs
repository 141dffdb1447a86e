/*
 * Repository for LogMessage rows. Its constructor passes the EinvoinceEntities factory to
 * RepositoryBase, and the interface declares nothing extra.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class LogMessageDAL : RepositoryBase<EinvoinceEntities, LogMessage>, ILogMessageDAL
    {
        public LogMessageDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ILogMessageDAL : IRepositoryBase<LogMessage>
    {
    }
}
