/*
 * Record holding a tax code, status, NumberOfInvoices count, creator, creation date and note.
 * Every field but Id is nullable.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class InputInvoiceSyncAction
    {
        public int Id { get; set; }
        public string Taxcode { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> NumberOfInvoices { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public string Note { get; set; }
    }
}
