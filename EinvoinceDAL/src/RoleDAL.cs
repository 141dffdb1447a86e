/*
 * Role repository built on RepositoryBase over EinvoinceEntities; the constructor only forwards
 * the factory, and IRoleDAL declares nothing extra.
 */
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;
using System.Linq.Expressions;

namespace Einvoince.DAL
{
    public class RoleDAL : RepositoryBase<EinvoinceEntities, Role>, IRoleDAL
    {
        public RoleDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IRoleDAL : IRepositoryBase<Role>
    {
    }
}
