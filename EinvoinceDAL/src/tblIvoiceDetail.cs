/*
 * Describes one invoice line item as a plain property bag: product, unit, quantity, price,
 * discount, tax and audit fields, plus references to related records. No member computes anything,
 * so TotalMoney, AmountTax, TotalMoneyAfterTax and the other totals hold only what callers assign,
 * and nothing keeps them consistent with Number and Price.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblIvoiceDetail
    {
        public long Id { get; set; }
        /// <summary>
        /// Non-nullable, so every detail row carries a parent identifier; the related object itself
        /// is reached through the tblIvoice property.
        /// </summary>
        public long IvoiceId { get; set; }
        public string ProductName { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Quantity is a double while the money fields are decimal, so multiplying Number by Price
        /// needs an explicit conversion.
        /// </summary>
        public Nullable<double> Number { get; set; }
        public Nullable<decimal> Price { get; set; }
        /// <summary>
        /// Non-nullable, so an unassigned total reads as 0 rather than null.
        /// </summary>
        public decimal TotalMoney { get; set; }
        public bool Discount { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<int> Tax { get; set; }
        public Nullable<decimal> AmountTax { get; set; }
        public Nullable<decimal> TotalMoneyAfterTax { get; set; }
        public bool NoIndex { get; set; }
        public int Type { get; set; }
        public Nullable<long> AdjustedId { get; set; }
        public int DiscountRate { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal PriceAfterDiscount { get; set; }
        public string ProductNameCheck { get; set; }
        public Nullable<decimal> TotalMoneyAfterDiscount { get; set; }
        public string ProductCode { get; set; }
        public string BatchNo { get; set; }
        public Nullable<System.DateTime> ExpiryDate { get; set; }
        public Nullable<decimal> DetailAmountTax { get; set; }
        public Nullable<decimal> DetailTotalAmount { get; set; }
        public Nullable<decimal> TaxValue { get; set; }
    
        /// <summary>
        /// Single related records, virtual so a derived type can override them; each stays null
        /// until something assigns or loads it.
        /// </summary>
        public virtual InvoiceDetailPharmacy InvoiceDetailPharmacy { get; set; }
        public virtual tblInvoicePridaToDetail tblInvoicePridaToDetail { get; set; }
        public virtual tblIvoice tblIvoice { get; set; }
        public virtual tblInvoiceDetailXKKVCBN tblInvoiceDetailXKKVCBN { get; set; }
        

        public tblIvoiceDetail()
        {
        }
    }
}
