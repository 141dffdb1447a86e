/*
 * Repository for LogMoving rows. The constructor forwards the EinvoinceEntities factory to
 * RepositoryBase, and the interface adds no members.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class LogMovingDAL : RepositoryBase<EinvoinceEntities, LogMoving>, ILogMovingDAL
    {
        public LogMovingDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ILogMovingDAL : IRepositoryBase<LogMoving>
    {
    }
}
