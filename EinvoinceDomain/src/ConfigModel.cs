/*
 * Describes one configuration entry: a string Id, a default value, a data type, a config type and
 * an optional DataSourceId.
 */
namespace Einvoince.Domain
{
    public class ConfigModel
    {
        public string Id { get; set; }
        public string DefaultValue { get; set; }
        public string Description { get; set; }
        public string DataType { get; set; }
        public int ConfigType { get; set; }
        public int? DataSourceId { get; set; }
        public bool IsGeneral { get; set; }
    }
}
