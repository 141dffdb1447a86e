/*
 * Record pairing Type and KeyMap strings with a Path string, under an int Id.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class InputInvoiceMap
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public string KeyMap { get; set; }
        public string Path { get; set; }
    }
}
