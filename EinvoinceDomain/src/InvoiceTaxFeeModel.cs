/*
 * Has the same members as InvoiceTaxFeeDraftModel but is a separate type, so values move between
 * the two only by copying each property, and nothing here does that copying.
 */
namespace Einvoince.Domain
{
    using System;

    public class InvoiceTaxFeeModel
    {
        public long Id { get; set; }
        public Nullable<long> InvoiceId { get; set; }
        public Nullable<int> ServiceType { get; set; }
        public string ServiceName { get; set; }
        public Nullable<decimal> Tax { get; set; }
        public Nullable<decimal> AmountNoTax { get; set; }
        public Nullable<decimal> AmountTax { get; set; }
        public Nullable<decimal> Amount { get; set; }
        public Nullable<decimal> DiscountAmount { get; set; }
    }
}
