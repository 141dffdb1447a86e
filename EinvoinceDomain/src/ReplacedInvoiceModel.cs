using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Replacement link of an invoice; the Replace* members point to the invoice
    /// that replaces this one. Same columns as tblInvoiceReplace.
    /// </summary>
    public class ReplacedInvoiceModel
    {
        public int Id { get; set; }
        public long InvoiceId { get; set; }
        public int NoticeissuedId { get; set; }
        public int InvoiceNumber { get; set; }
        public long ReplaceInvoiceId { get; set; }
        public int ReplaceNoticeissuedId { get; set; }
        public int ReplaceInvoiceNumber { get; set; }
        public string ReplaceContent { get; set; }
        public string ReplaceUrl { get; set; }
        public Nullable<System.DateTime> ReplaceDate { get; set; }
        public int CustomerID { get; set; }
        public int Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string DocumentNo { get; set; }
    }
}
