namespace Einvoince.Domain
{
    // Other names for the invoice status codes (tblIvoice.Status): 1 unsigned, 2 issued,
    // 3 adjusting, 4 converted, 5 cancelled, 6 replacement, 7 cancelled by TB03, 8 adjusted,
    // 9 replaced, 10 explained, 11 summary error.

    /// <summary>Invoice statuses that go into the summary table (BTHDLieu).</summary>
    public enum SystemInvoiceStatus
    {
        Using = 2,
        Adjusted = 3,
        Cancel = 5,
        Replaced = 6,
        AdjustedSource = 8,
        ReplacedSource = 9,
        ReplacedStatus = 10
    }

    /// <summary>
    /// Declaration400.Status 0 (waiting to be sent), and the invoice statuses carried as TThai
    /// in the summary table: 3 adjusting, 6 replacement, 10 explained after a 04/SS notice.
    /// </summary>
    public enum TStatus
    {
        Waitting = 0,
        Adjust = 3,
        Replace = 6,
        ExchangeAdjusted = 10
    }

    /// <summary>Invoice statuses left out of the revenue report: 1 unsigned, 5 cancelled, 9 replaced.</summary>
    public enum Invoice_Status
    {
        Waitting_delete_because_draft = 1,
        Invalid = 5,
        Replaced = 9
    }

    /// <summary>
    /// Statuses left out of the VAT-rate report; the four codes are the set {1, 5, 7, 9} that the
    /// PIT list leaves out as well.
    /// </summary>
    public enum getstatus
    {
        Cancel = 1,
        Replace = 5,
        Adjustment = 7,
        Delete_origin = 9
    }

    /// <summary>Invoice statuses of processed invoices: 3 adjusting, 5 cancelled, 6 replacement.</summary>
    public enum CustommerInvoiceStatus
    {
        ADJUSTED = 3,
        CANCELED = 5,
        REPLACED = 6
    }

    /// <summary>tblIvoice.Status of a new invoice.</summary>
    public enum TypeStatusInvoice
    {
        New = 1
    }

    /// <summary>
    /// Invoice StatusHD / InvoiceMessage.StatusHD: 0 unsigned, 1 signed, 2 sent, 3 valid
    /// (declared), 4 invalid. The summary table takes signed invoices.
    /// </summary>
    public enum StatusHD
    {
        HoaDonDaKy = 1,
        Official = 1
    }

    /// <summary>InvoiceMessage.StatusHD: 3 accepted by the tax authority.</summary>
    public enum InvoiceMessage_Status
    {
        Sent = 3
    }
}
