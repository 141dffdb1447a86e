/*
 * Pairs a named data source with its values; each value links back to the source through SourceId
 * and has a string Id.
 */
namespace Einvoince.Domain
{
    public class ConfigDataSourceModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class ConfigDataValueModel
    {
        public string Id { get; set; }
        public int SourceId { get; set; }
        public string Value { get; set; }
    }
}
