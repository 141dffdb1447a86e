/*
 * Log row for an action a named user took on a customer's invoice, keeping the invoice number,
 * form, status, IP address, and amount, tax and total stored on the row itself.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblLogInvoiceByCus
    {
        public long Id { get; set; }
        public string UserName { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public Nullable<int> InvoiceNumber { get; set; }
        public string FormS { get; set; }
        public string Status { get; set; }
        public string IpAddress { get; set; }
        public Nullable<decimal> Amount { get; set; }
        public Nullable<decimal> AmountTax { get; set; }
        public Nullable<decimal> TotalAmount { get; set; }
        public string Action { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
    
        public tblLogInvoiceByCus()
        {
        }
    }
}
