/*
 * Carries one line item as a flat set of auto-properties with no logic. Amounts appear both as
 * numbers and, in the *_view strings, as text. Nothing here keeps those two forms in step or
 * computes any total from other fields, so whoever fills the object must set each value it needs.
 */
using System;

namespace Einvoince.Domain
{
    public class InvoiceDetailModel
    {
        public long Id { get; set; }
        /// <summary>
        /// Nullable link to a parent record, so a new instance leaves it null, while InvoiceDraftId
        /// further down is a non-nullable long that defaults to 0.
        /// </summary>
        public long? IvoiceId { get; set; }
        public string ProductName { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Quantities here are double while money values are decimal, and C# has no implicit
        /// conversion between the two, so arithmetic that mixes them needs an explicit cast.
        /// </summary>
        public double? Number { get; set; }
        public decimal? Price { get; set; }
        public decimal TotalMoney { get; set; }
        public double? Quantity { get; set; }
        public decimal? ProductPrice { get; set; }
        public decimal Amountv2 { get; set; }
        public bool Discount { get; set; }
        public int? Status { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public int? Tax { get; set; }
        public decimal? AmountTax { get; set; }
        public decimal? TotalMoneyAfterTax { get; set; }
        public bool NoIndex { get; set; }
        public string STT { get; set; }
        public string SoLo { get; set; }
        public string HanDung { get; set; }
        public int Type { get; set; }
        public long? AdjustedId { get; set; }

        public int DiscountRate { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal PriceAfterDiscount { get; set; }

        public string CheckProduct { get; set; }

        public string ProductCode { get; set; }

        public string BatchNo { get; set; }
        public DateTime? ExpiryDate { get; set; }
        /// <summary>
        /// A text form kept alongside the nullable ExpiryDate; the two are separate fields, and
        /// setting one does not change the other.
        /// </summary>
        public string ExpiryDateString { get; set; }
        public double? QuantityExport { get; set; }
        public double? QuantityImport { get; set; }
        public decimal? TotalMoneyAfterDiscount { get; set; }



        public String TotalMoney_view { get; set; }
        public String Number_view { get; set; }
        public String Price_view { get; set; }
        public String DiscountRate_view { get; set; }
        public String DiscountAmount_view { get; set; }
        public String TotalMoneyAfterDiscount_view { get; set; }
        public String Tax_view { get; set; }

        public long InvoiceDraftId { get; set; }

        public decimal? DetailAmountTax { get; set; }
        public decimal? DetailTotalAmount { get; set; }

        public decimal? TaxValue { get; set; }
    }
}
