/*
 * Holds extra per-invoice data keyed by InvoiceId and CustomerId, plus audit fields. Type and
 * Status are plain ints defaulting to 0, and no allowed values are defined here. The date and
 * detail amount fields are nullable, so null means unset, and none of them is derived from
 * another.
 */
namespace Einvoince.Domain
{
    using System;

    public class InvoicePridaToModel
    {
        public long Id { get; set; }
        public long InvoiceId { get; set; }
        public int CustomerId { get; set; }
        public string DeliveryAdd { get; set; }
        public string CustomerCode { get; set; }
        public string PONo { get; set; }
        public string SystemNo { get; set; }
        public Nullable<System.DateTime> Duedate { get; set; }
        public string ProductCode { get; set; }
        public string BatchNo { get; set; }
        public Nullable<System.DateTime> ExpiryDate { get; set; }
        public Nullable<decimal> DetailAmountTax { get; set; }
        public Nullable<decimal> DetailTotalAmount { get; set; }
        public int Type { get; set; }
        public int Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    }
}
