/*
 * Holds two flat records that each pair an original item with the item that adjusts it.
 * AdjustedDocumentModel identifies the original by PersonalIncomeTaxId and NoticeIssuedId and the
 * adjusting one by AdjustedPITId and AdjustedNoticeId. AdjustedInvoiceModel does the same with
 * InvoiceId and AdjustedInvoiceId. Both keep BeforeAdjust and AfterAdjust text, a Status int and
 * audit fields for creator and modifier.
 */
using System;

namespace Einvoince.Domain
{
    public class AdjustedDocumentModel
    {

        public int Id { get; set; }
        public int CustomerID { get; set; }
        public int Status { get; set; }
        public int? Type { get; set; }
        public string DocumentNo { get; set; }
        public int DocumentNumber { get; set; }
        /// <summary>
        /// Int64, like AdjustedPITId below, so both sides of the pair use a key wider than the int
        /// Id.
        /// </summary>
        public Int64 PersonalIncomeTaxId { get; set; }
        public int NoticeIssuedId { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        /// <summary>
        /// Nullable, so an unset value stays null rather than reading DateTime.MinValue.
        /// </summary>
        public DateTime? NLap { get; set; }
        public string BeforeAdjust { get; set; }
        public string AfterAdjust { get; set; }
        public Int64 AdjustedPITId { get; set; }
        public int AdjustedNoticeId { get; set; }
        public string AdjustedUrl { get; set; }
        public string AdjustedContent { get; set; }
        public DateTime? AdjustedDate { get; set; }
        /// <summary>
        /// Nullable here, while DocumentNumber on the original side is a plain int that reads 0
        /// when unset.
        /// </summary>
        public int? AdjustedDocNumber { get; set; }
        public string AdjustedTemptCode { get; set; }
        public string AdjustedSymbol { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }

    }

    public class AdjustedInvoiceModel
    {
        public int Id { get; set; }
        public Int64 InvoiceId { get; set; }
        public int NoticeissuedId { get; set; }
        public int InvoiceNumber { get; set; }
        public Int64 AdjustedInvoiceId { get; set; }
        public int AdjustedNoticeissuedId { get; set; }
        public int AdjustedInvoiceNumber { get; set; }
        public string AdjustedContent { get; set; }
        public string AdjustedUrl { get; set; }
        public DateTime? AdjustedDate { get; set; }
        public int CustomerID { get; set; }
        public int Status { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public int? Type { get; set; }
        public string DocumentNo { get; set; }
        public string BeforeAdjust { get; set; }
        public string AfterAdjust { get; set; }
    }
}
