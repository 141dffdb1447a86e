using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Replacement record for a PIT document; the Replace* members point to the
    /// document that replaces this one.
    /// </summary>
    public class ReplacedDocumentModel
    {
        public int Id { get; set; }
        public long PersonalIncomeTaxId { get; set; }
        public int NoticeIssuedId { get; set; }
        public int DocumentNumber { get; set; }
        public int CustomerID { get; set; }
        public int Status { get; set; }
        public Nullable<long> ReplacePITId { get; set; }
        public Nullable<int> ReplaceNoticeissuedId { get; set; }
        public string DocumentNo { get; set; }
        public string ReplaceContent { get; set; }
        public string ReplaceUrl { get; set; }
        public Nullable<System.DateTime> ReplaceDate { get; set; }
        public Nullable<int> ReplaceDocNumber { get; set; }
        public Nullable<int> Type { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<DateTime> NLap { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public string ReplaceTemptCode { get; set; }
        public string ReplaceSymbol { get; set; }
    }
}
