/*
 * RoleGroup repository; the constructor only forwards the factory to RepositoryBase, and
 * IRoleGroupDAL adds no members of its own.
 */
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public class RoleGroupDAL : RepositoryBase<EinvoinceEntities, RoleGroup>, IRoleGroupDAL
    {
        public RoleGroupDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IRoleGroupDAL : IRepositoryBase<RoleGroup>
    {
    }
}
