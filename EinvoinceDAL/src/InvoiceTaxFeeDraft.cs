/*
 * Has the same fields as InvoiceTaxFee, but its navigation points to an InvoiceDraft, and these
 * rows fill that draft's InvoiceTaxFeeDraft collection.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class InvoiceTaxFeeDraft
    {
        public long Id { get; set; }
        /// <summary>
        /// InvoiceId is nullable, so a row can be built without a parent key value.
        /// </summary>
        public Nullable<long> InvoiceId { get; set; }
        public Nullable<int> ServiceType { get; set; }
        public string ServiceName { get; set; }
        public Nullable<decimal> Tax { get; set; }
        public Nullable<decimal> AmountNoTax { get; set; }
        public Nullable<decimal> AmountTax { get; set; }
        public Nullable<decimal> Amount { get; set; }
        public Nullable<decimal> DiscountAmount { get; set; }
    
        public virtual InvoiceDraft InvoiceDraft { get; set; }
    }
}
