/*
 * Pairs a string Id with a string Value.
 */
namespace Einvoince.Domain
{
    public class ItemModel
    {
        public string Id { get; set; }
        public string Value { get; set; }
    }
}
