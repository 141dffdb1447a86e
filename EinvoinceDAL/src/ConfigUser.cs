/*
 * Stores a string Value under an Id for one user, tied by User_Id and the tblUser navigation, and
 * exposes it through ConfigUserDAL over RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class ConfigUser
    {
        public string Id { get; set; }
        public int User_Id { get; set; }
        public string Value { get; set; }
        public virtual tblUser tblUser { get; set; }
    }

    public class ConfigUserDAL : RepositoryBase<EinvoinceEntities, ConfigUser>, IConfigUserDAL
    {
        public ConfigUserDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IConfigUserDAL : IRepositoryBase<ConfigUser>
    {
    }
}
