/*
 * Log entry for one email about a tblIvoice invoice, holding receivers, copy lists, customer name,
 * template, invoice number, send date, status, message and error text.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class HistorySendEmaill
    {
        public int Id { get; set; }
        /// <summary>
        /// InvoiceId is a non-nullable long, so it reads 0 when unset.
        /// </summary>
        public long InvoiceId { get; set; }
        public string Receiver { get; set; }
        public string Cc { get; set; }
        public string Bcc { get; set; }
        public string CustomerName { get; set; }
        public string InvoiceTempt { get; set; }
        public Nullable<int> InvoiceNumber { get; set; }
        public Nullable<System.DateTime> DateSend { get; set; }
        public Nullable<int> Status { get; set; }
        public string Message { get; set; }
        public string Error { get; set; }
    
        public virtual tblIvoice tblIvoice { get; set; }
    }
}
