/*
 * Holds one service line keyed by a nullable InvoiceId. All amounts are nullable decimals set
 * independently, with no arithmetic between them.
 */
namespace Einvoince.Domain
{
    using System;

    public class InvoiceTaxFeeDraftModel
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
