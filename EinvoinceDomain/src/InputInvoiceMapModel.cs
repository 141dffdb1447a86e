/*
 * Pairs Type and KeyMap with a Path string, with no validation or lookup here.
 */
namespace Einvoince.Domain
{
    public class InputInvoiceMapModel
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public string KeyMap { get; set; }
        public string Path { get; set; }
    }
}
