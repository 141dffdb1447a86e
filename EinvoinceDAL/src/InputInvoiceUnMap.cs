/*
 * Record of a file name with nullable status and customer id, under an int Id.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class InputInvoiceUnMap
    {
        public int Id { get; set; }
        public string FileName { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> CustomerId { get; set; }
    }
}
