namespace Einvoince.Domain
{
    /// <summary>
    /// Code lists shared by the invoice, notice and licence tables, one nested enum per list.
    /// </summary>
    public class Common
    {
        /// <summary>CustomerLicense.LicenseType of the invoice licences.</summary>
        public enum EnumLicenseType
        {
            BuyLicenceType = 1,
            ExpansionLicensing = 2,
            ProtectionLicenceType = 3,
            AddTaxLicense = 4
        }

        /// <summary>Status of notices and licences: 2 in use, 4 cancelled, 5 used up (stopped).</summary>
        public enum EnumStatusNoticeIssue
        {
            Using = 2,
            Destruction = 4,
            StopUsing = 5
        }

        /// <summary>tblIvoice.InvoiceType: 1 VAT invoice, 2 sales invoice.</summary>
        public enum EnumInvoiceType
        {
            Standard = 1,
            Phamaceut = 1,
            TravelTicket = 2
        }

        /// <summary>tblIvoice.InvoiceTypeType: 2 ticket/gift card (PubPropInvoice), 9 electricity, 10 pharmacy.</summary>
        public enum EnumInvoiceTypeTypeExtension
        {
            GiltCardInvoice = 2,
            AuthenticateChanging = 9,
            SaleInvoice = 10
        }

        /// <summary>
        /// Signing state: 1 new, 2 signed, 3 sent, 4 rejected, 5 cancelled, 6 sent (replacement),
        /// 7 sent (adjustment).
        /// </summary>
        public enum EnumInvoiceStatus
        {
            NewInvoice = 1,
            Signed = 2,
            Sent = 3,
            ChangingForWarning = 6
        }

        /// <summary>ProcessOldCircular.Type: 0 Cancel (listed as adjustment; signed straight to Sent), 4 replacement.</summary>
        public enum EnumProcess
        {
            Replace = 4,
            Cancel = 0
        }
    }
}
