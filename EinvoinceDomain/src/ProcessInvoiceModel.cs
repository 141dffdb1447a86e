using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// One processing record of an invoice: an adjustment, a replacement or an
    /// old-rule (ProcessOldCircular) record, with the Processed* members describing the invoice
    /// that was adjusted, replaced or processed.
    /// </summary>
    public class ProcessInvoiceModel
    {
        public long Id { get; set; }
        public long InvoiceId { get; set; }
        public int NoticeissuedId { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public int InvoiceNumber { get; set; }
        public int InvoiceType { get; set; }
        public int InvoiceTypeType { get; set; }
        public int InvoiceStatus { get; set; }
        public string TaxID { get; set; }
        public decimal TotalAmount { get; set; }
        public int CustomerID { get; set; }
        public string DocumentNo { get; set; }
        public int Status { get; set; }
        public Nullable<int> Type { get; set; }
        public string txtStatus { get; set; }
        public bool IsAdjusted { get; set; }
        public bool IsReplace { get; set; }
        public bool IsProcessOld { get; set; }
        public string BeforeAdjust { get; set; }
        public string AfterAdjust { get; set; }
        public long ProcessedInvoiceId { get; set; }
        public int ProcessedNoticeissuedId { get; set; }
        public string ProcessedTemptCode { get; set; }
        public string ProcessedSymbol { get; set; }
        public int ProcessedInvoiceNumber { get; set; }
        public DateTime ProcessedInvoiceDate { get; set; }
        public decimal ProcessedTotalAmount { get; set; }
        public string ProcessedContent { get; set; }
        public Nullable<DateTime> ProcessedDate { get; set; }
        public string ProcessedUrl { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<DateTime> ModifiedDate { get; set; }
    }
}
