/*
 * Repository for LogProcess rows. This part only passes the EinvoinceEntities factory to
 * RepositoryBase, and the interface adds nothing.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class LogProcessDAL : RepositoryBase<EinvoinceEntities, LogProcess>, ILogProcessDAL
    {
        public LogProcessDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory) { }
    }
    public interface ILogProcessDAL : IRepositoryBase<LogProcess>
    {
    }
}
