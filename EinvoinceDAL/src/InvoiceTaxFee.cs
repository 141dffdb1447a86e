/*
 * Holds one service charge line for a tblIvoice: its type, name, tax and amount figures. Every
 * field except Id is nullable.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class InvoiceTaxFee
    {
        public long Id { get; set; }
        public Nullable<long> InvoiceId { get; set; }
        public Nullable<int> ServiceType { get; set; }
        public string ServiceName { get; set; }
        /// <summary>
        /// Tax is a nullable decimal here, not the int used on invoice lines, so fractional values
        /// fit.
        /// </summary>
        public Nullable<decimal> Tax { get; set; }
        public Nullable<decimal> AmountNoTax { get; set; }
        public Nullable<decimal> AmountTax { get; set; }
        public Nullable<decimal> Amount { get; set; }
        public Nullable<decimal> DiscountAmount { get; set; }
    
        public virtual tblIvoice tblIvoice { get; set; }
    }
}
