/*
 * Holds extra data linked to an invoice through InvoiceId, along with audit fields and surcharge
 * values. SurchargeTax is an int while the other surcharge values are decimals. The class computes
 * none of them from the others, so whoever fills the model has to keep them consistent.
 */
namespace Einvoince.Domain
{
    using System;

    public class InvoiceMostModel
    {
        public long Id { get; set; }
        public long InvoiceId { get; set; }
        public string ProductNameCheck { get; set; }
        public Nullable<System.DateTime> ServiceDate { get; set; }
        public Nullable<bool> CheckContactName { get; set; }
        public decimal ServiceAmount { get; set; }
        public int CustomerId { get; set; }
        public int Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public decimal SurchargeFee { get; set; }
        public int SurchargeTax { get; set; }
        public decimal SurchargeAmountTax { get; set; }
        public decimal SurchargeTotal { get; set; }
    }
}
