/*
 * SignProcess repository that takes all its operations from RepositoryBase; the constructor only
 * forwards the factory, and the interface adds nothing.
 */
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;
using System.Linq.Expressions;

namespace Einvoince.DAL
{
    public class SignProcessDAL : RepositoryBase<EinvoinceEntities, SignProcess>, ISignProcessDAL
    {
        public SignProcessDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ISignProcessDAL : IRepositoryBase<SignProcess>
    {
    }
}
