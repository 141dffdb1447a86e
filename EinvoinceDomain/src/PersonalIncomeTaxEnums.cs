namespace Einvoince.Domain
{
    /// <summary>PersonalIncomeTax.IsAdjusted: 1 the document has been adjusted, 2 it adjusts another.</summary>
    public enum IsAdjustInvoice
    {
        IsAdjusting = 1,
        Adjust = 2
    }

    /// <summary>PersonalIncomeTax.IsChange: 1 the document has been replaced, 2 it replaces another.</summary>
    public enum IsChangeInvoice
    {
        IsChanging = 1,
        Change = 2
    }

    /// <summary>PersonalIncomeTax.StatusHD: 0 not yet sent.</summary>
    public enum PlainInvoiceStatus
    {
        New = 0
    }

    /// <summary>Status of an adjust/replace link of PIT documents: 1 draft.</summary>
    public enum DocumentStatus
    {
        Draft = 1
    }
}
