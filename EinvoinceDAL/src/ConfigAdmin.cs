/*
 * Pairs a string Id with a string Value and exposes such rows through ConfigAdminDAL, whose
 * constructor only passes the database factory on to RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public class ConfigAdmin
    {
        public string Id { get; set; }
        public string Value { get; set; }
    }

    public class ConfigAdminDAL : RepositoryBase<EinvoinceEntities, ConfigAdmin>, IConfigAdminDAL
    {
        public ConfigAdminDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IConfigAdminDAL : IRepositoryBase<ConfigAdmin>
    {
    }
}
