/*
 * RoleGroupUser repository that inherits every operation from RepositoryBase; the constructor only
 * passes the factory on, and the interface adds nothing.
 */
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class RoleGroupUserDAL : RepositoryBase<EinvoinceEntities, RoleGroupUser>, IRoleGroupUserDAL
    {
        public RoleGroupUserDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IRoleGroupUserDAL : IRepositoryBase<RoleGroupUser>
    {
    }
}
