/*
 * Holds one mail-sending record for an invoice: recipients, invoice identifiers, send dates with a
 * text copy, status, error and message text. It also carries the paging counts TotalResult and
 * TotalPages. Those counts sit on each instance, so a page of these repeats them on every item.
 */
using System;

namespace Einvoince.Domain
{
    public class ReportSendMailModel
    {
        public int Id { get; set; }

        /// <summary>
        /// To, CC and BCC are single strings. Any splitting into separate addresses is left to the
        /// code that sends the mail.
        /// </summary>
        public string To { get; set; }

        //Cc - carbon copy: phuc vu gửi nhiều người
        public string CC { get; set; }

        //Bcc - blind carbon copy: phuc vu gửi nhiều người
        public string BCC { get; set; }

        public string CustomerName { get; set; }

        public string TemptCode { get; set; }

        public string Symbol { get; set; }

        public int InvoiceNumber { get; set; }

        /// <summary>
        /// Not nullable, unlike DateSend. An unset SendMailDate reads DateTime.MinValue, while an
        /// unset DateSend reads null.
        /// </summary>
        public DateTime SendMailDate { get; set; }

        public string strSendMailDate { get; set; }

        public int Status { get; set; }

        public string Error { get; set; }

        public string Message { get; set; }

        public int SerialId { get; set; }

        /// <summary>
        /// Nullable, unlike InvoiceNumber above, so a record can lack it without reading as 0.
        /// </summary>
        public int? HistoryInvoiceNumber { get; set; }

        public DateTime? DateSend { get; set; }

        public int? BranchId { get; set; }

        public DateTime DateofInvoice { get; set; }

        public string Receiver { get; set; }

        public string ContractName { get; set; }

        public string CompanyName { get; set; }
        public int CustomerID { get; set; }

        public int TotalResult { get; set; }

        public int TotalPages { get; set; }
    }
}
