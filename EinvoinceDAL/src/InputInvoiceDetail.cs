/*
 * One line of an InputInvoice, holding product code, name and unit, quantity, price, discount, tax
 * and money amounts. Unlike ExternalInvoiceDetail it has no Type field.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class InputInvoiceDetail
    {
        public int Id { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Number is a double while Price is a decimal, so multiplying them needs an explicit cast.
        /// </summary>
        public Nullable<double> Number { get; set; }
        public Nullable<decimal> Price { get; set; }
        public Nullable<decimal> Discount { get; set; }
        public Nullable<decimal> TotalMoney { get; set; }
        public Nullable<decimal> Tax { get; set; }
        public Nullable<decimal> AmountTax { get; set; }
        public Nullable<decimal> TotalMoneyAfterTax { get; set; }
        public int InputInvoiceId { get; set; }
    
        public virtual InputInvoice InputInvoice { get; set; }
    }
}
