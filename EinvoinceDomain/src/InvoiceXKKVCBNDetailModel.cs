/*
 * Holds one delivery-note line with no logic; quantities are double and money decimal, and most
 * columns are Nullable, so a value that was never set stays null rather than zero.
 */
using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Line of an internal transport / export delivery note (XKKVCNB): the
    /// invoice line with its export and import quantities, batch and expiry.
    /// </summary>
    public class InvoiceXKKVCBNDetailModel
    {
        public long Id { get; set; }
        public long InvoiceId { get; set; }
        public bool NoIndex { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Number, QuantityExport and QuantityImport are separate nullable doubles; nothing here
        /// derives one from another, so code that totals them must handle null.
        /// </summary>
        public Nullable<double> Number { get; set; }
        public Nullable<decimal> Price { get; set; }
        /// <summary>
        /// Discount is a flag beside a non-nullable DiscountAmount, which reads 0 when unset.
        /// </summary>
        public bool Discount { get; set; }
        public decimal DiscountAmount { get; set; }
        public Nullable<decimal> TotalAmount { get; set; }
        public decimal TotalAmountBeforTax { get; set; }
        public int Type { get; set; }
        public string BatchNo { get; set; }
        public Nullable<System.DateTime> ExpiryDate { get; set; }
        public Nullable<double> QuantityExport { get; set; }
        public Nullable<double> QuantityImport { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    }
}
