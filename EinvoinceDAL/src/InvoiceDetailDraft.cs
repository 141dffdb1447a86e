/*
 * Holds one line of an invoice draft as a mapped data record. It carries quantities, prices, tax
 * and discount figures, batch text and audit stamps. InvoiceDraftId and the virtual InvoiceDraft
 * navigation tie it to its parent header. No field is computed here, so totals such as
 * TotalMoneyAfterTax keep whatever values the caller stores.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class InvoiceDetailDraft
    {
        public long Id { get; set; }
        public long InvoiceDraftId { get; set; }
        public string ProductName { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Number and the quantity fields are double, while Price and the money fields are decimal,
        /// so multiplying a quantity by a price needs an explicit cast.
        /// </summary>
        public Nullable<double> Number { get; set; }
        public Nullable<decimal> Price { get; set; }
        public decimal TotalMoney { get; set; }
        public bool Discount { get; set; }
        public int Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        /// <summary>
        /// Tax is a whole int, while TaxValue further down is a nullable decimal, and nothing in
        /// this class keeps the two in agreement.
        /// </summary>
        public int Tax { get; set; }
        public decimal AmountTax { get; set; }
        public decimal TotalMoneyAfterTax { get; set; }
        public string ProductCode { get; set; }
        public Nullable<double> QuantityExport { get; set; }
        public Nullable<double> QuantityImport { get; set; }
        public string BatchNo { get; set; }
        public Nullable<System.DateTime> ExpiryDate { get; set; }
        public string SoLo { get; set; }
        public string HanDung { get; set; }
        public decimal DetailAmountTax { get; set; }
        public decimal DetailTotalAmount { get; set; }
        public bool NoIndex { get; set; }
        public string ProductNameCheck { get; set; }
        public int Type { get; set; }
        public int DiscountRate { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal PriceAfterDiscount { get; set; }
        public Nullable<decimal> TaxValue { get; set; }
        public Nullable<decimal> TotalMoneyAfterDiscount { get; set; }
    
        public virtual InvoiceDraft InvoiceDraft { get; set; }
    }
}
