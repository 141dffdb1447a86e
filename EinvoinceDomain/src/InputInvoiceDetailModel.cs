/*
 * Holds one detail row tied to a parent through InputInvoiceId. The quantity and money fields are
 * nullable, so null marks an unset value, and none of them is derived from another.
 */
namespace Einvoince.Domain
{
    using System;

    public class InputInvoiceDetailModel
    {
        public int Id { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string Unit { get; set; }
        public Nullable<double> Number { get; set; }
        public Nullable<decimal> Price { get; set; }
        public Nullable<decimal> Discount { get; set; }
        public Nullable<decimal> TotalMoney { get; set; }
        public Nullable<decimal> Tax { get; set; }
        public Nullable<decimal> AmountTax { get; set; }
        public Nullable<decimal> TotalMoneyAfterTax { get; set; }
        public int InputInvoiceId { get; set; }
    }
}
