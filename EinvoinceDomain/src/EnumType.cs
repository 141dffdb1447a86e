namespace Einvoince.Domain
{
    /// <summary>
    /// Code lists of the invoice columns, one nested enum per column.
    /// </summary>
    public class EnumType
    {
        /// <summary>tblIvoice.Status: 1 is a new, unsigned invoice.</summary>
        public enum InvoiceStatus
        {
            NewBorn = 1
        }

        /// <summary>tblIvoice.InvoiceType: 1 VAT invoice, 2 sales invoice.</summary>
        public enum InvoiceType
        {
            VAT = 1,
            Sale = 2
        }

        /// <summary>tblIvoice.InvoiceTypeType: 2 counter sale (with PubPropInvoice), 9 electricity/water.</summary>
        public enum SaleType
        {
            CounterSale = 2,
            Electrict = 9
        }

        /// <summary>tblIvoice.IsAdjusted: 2 marks the invoice that adjusts another.</summary>
        public enum IsAdjusted
        {
            TangTien = 2
        }

        /// <summary>tblCustomer.allowNegativeTotal: 1 allows negative line totals.</summary>
        public enum AllowNegativeTotal
        {
            AutoIsCheckSendMail = 1
        }

        /// <summary>tblIvoice.IsConvert: 1 once the invoice has been converted to paper.</summary>
        public enum IsConvert
        {
            Converted = 1
        }

        /// <summary>HistorySendEmaill.Status: 1 sent successfully (a null status reads as 1).</summary>
        public enum StatusSendMail
        {
            ThanhCong = 1
        }
    }
}
