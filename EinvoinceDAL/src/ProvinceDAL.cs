/*
 * Province repository that inherits all its behaviour from RepositoryBase; the constructor only
 * forwards the factory, and IProvinceDAL adds nothing to IRepositoryBase<Province>.
 */
using Einvoince.DAL.Infrastructure;
using System.Linq.Expressions;
using System.Data.Entity;
namespace Einvoince.DAL
{
    public class ProvinceDAL : RepositoryBase<EinvoinceEntities, Province>, IProvinceDAL
    {
        public ProvinceDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IProvinceDAL : IRepositoryBase<Province>
    {
    }
}
