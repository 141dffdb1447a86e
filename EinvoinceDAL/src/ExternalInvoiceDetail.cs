/*
 * One line of an ExternalInvoice, holding product code, name and unit, quantity, price, discount,
 * tax and money amounts. It points back to its header through ExternalInvoiceId and the navigation
 * property.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class ExternalInvoiceDetail
    {
        public int Id { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Number is a double while Price and the totals are decimals, so Number times Price needs
        /// an explicit cast to compile.
        /// </summary>
        public Nullable<double> Number { get; set; }
        public Nullable<decimal> Price { get; set; }
        public Nullable<decimal> Discount { get; set; }
        public Nullable<decimal> TotalMoney { get; set; }
        public Nullable<decimal> Tax { get; set; }
        public Nullable<decimal> AmountTax { get; set; }
        public Nullable<decimal> TotalMoneyAfterTax { get; set; }
        public int ExternalInvoiceId { get; set; }
        public Nullable<int> Type { get; set; }
    
        public virtual ExternalInvoice ExternalInvoice { get; set; }
    }
}
