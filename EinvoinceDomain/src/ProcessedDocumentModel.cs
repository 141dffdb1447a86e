using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Adjustment or replacement of a PIT document in one shape; the Processed*
    /// members describe the document that adjusts or replaces this one.
    /// </summary>
    public class ProcessedDocumentModel
    {
        public int Id { get; set; }
        public int CustomerID { get; set; }
        public int Status { get; set; }
        public Nullable<int> Type { get; set; }
        public string DocumentNo { get; set; }
        public int DocumentNumber { get; set; }
        public long PersonalIncomeTaxId { get; set; }
        public int NoticeIssuedId { get; set; }
        public Nullable<DateTime> NLap { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public string BeforeAdjust { get; set; }
        public string AfterAdjust { get; set; }
        public Nullable<long> ProcessedPITId { get; set; }
        public Nullable<int> ProcessedNoticeId { get; set; }
        public string ProcessedUrl { get; set; }
        public string ProcessedContent { get; set; }
        public Nullable<DateTime> ProcessedDate { get; set; }
        public Nullable<int> ProcessedDocNumber { get; set; }
        public string ProcessedTemptCode { get; set; }
        public string ProcessedSymbol { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<DateTime> ModifiedDate { get; set; }
    }
}
