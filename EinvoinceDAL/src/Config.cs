/*
 * Describes a configuration entry keyed by a string Id, carrying its DefaultValue as a string next
 * to a DataType string, and exposes it through ConfigDAL over RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public class Config
    {
        public string Id { get; set; }
        public string DefaultValue { get; set; }
        public string Description { get; set; }
        public string DataType { get; set; }
        public int ConfigType { get; set; }
        /// <summary>
        /// The only nullable column here; ConfigType and Order read 0 when never set.
        /// </summary>
        public int? DataSourceId { get; set; }
        public bool IsGeneral { get; set; }
        public int Order { get; set; }
    }

    public class ConfigDAL : RepositoryBase<EinvoinceEntities, Config>, IConfigDAL
    {
        public ConfigDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IConfigDAL : IRepositoryBase<Config>
    {
    }
}
