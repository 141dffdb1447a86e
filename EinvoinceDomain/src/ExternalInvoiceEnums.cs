namespace Einvoince.Domain
{
    /// <summary>ExternalInvoice.Status that may still be adjusted or replaced: 2 valid, 3 adjusting.</summary>
    public enum InvoiceRelatedExtInvStatus
    {
        Valid = 2,
        Adjusted = 3
    }

    /// <summary>ExternalInvoiceRelatedProcess.RelatedInvoiceStatus: 3 adjusting, 6 replacement invoice.</summary>
    public enum ExternalInvoiceRelatedInvoiceStatus
    {
        IsAdjusted = 3,
        IsReplaced = 6
    }

    /// <summary>ExternalInvoiceRelatedProcess.Status of an approved link.</summary>
    public enum InvoiceRelatedExtInvRelatedStatus
    {
        Approval = 2
    }
}
