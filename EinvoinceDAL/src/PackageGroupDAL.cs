/*
 * Repository for PackageGroup rows. Its constructor passes the EinvoinceEntities factory to
 * RepositoryBase, and the interface declares no members of its own.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class PackageGroupDAL : RepositoryBase<EinvoinceEntities, PackageGroup>, IPackageGroupDAL
    {
        public PackageGroupDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IPackageGroupDAL : IRepositoryBase<PackageGroup>
    {
    }
}
