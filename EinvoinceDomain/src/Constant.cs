namespace Einvoince.Domain
{
    /// <summary>
    /// Code lists used when inserting invoices and reading notices, one nested enum per column.
    /// </summary>
    public class Constant
    {
        /// <summary>tblNoticeissued.Status: 2 issued (in use), 5 numbers used up.</summary>
        public enum TypeNoticeStatus
        {
            Publish = 2,
            Complete = 5
        }

        /// <summary>tblIvoice.StatusHD: 0 not yet sent.</summary>
        public enum SendMail
        {
            New = 0
        }

        /// <summary>tblIvoice.IsAdjusted: 2 is the adjusting invoice, which may have no lines.</summary>
        public enum TypeIsAdjusted
        {
            Delete = 2
        }

        /// <summary>tblIvoice.InvoiceType: 1 VAT invoice.</summary>
        public enum TypeInvoiceName
        {
            Most = 1
        }

        /// <summary>tblIvoice.InvoiceTypeType: 10 pharmacy invoice (lines carry InvoiceDetailPharmacy).</summary>
        public enum InvoiceType
        {
            InvoicePharmacy = 10
        }
    }
}
