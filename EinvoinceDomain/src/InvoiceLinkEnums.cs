namespace Einvoince.Domain
{
    /// <summary>tblIvoice.IsAdjusted: 1 the invoice has been adjusted, 2 it adjusts another.</summary>
    public enum IsAdjustedType
    {
        IsAdjusted = 1,
        AdjustedInvoice = 2
    }

    /// <summary>tblIvoice.IsAdjusted of the adjusting invoice, which may carry negative amounts.</summary>
    public enum DieuChinhXML
    {
        ADJUSTMENT = 2
    }

    /// <summary>tblIvoice.IsChange: 1 the invoice has been replaced, 2 it replaces another.</summary>
    public enum InvoiceChange
    {
        Replaced = 1,
        Replace = 2
    }

    /// <summary>ProcessOldCircular.Type: 0 adjustment, 4 replacement.</summary>
    public enum ProcessInvoiceType
    {
        Adjusted = 0,
        Replace = 4
    }

    /// <summary>ProcessInvoiceModel.Type of a cancelled invoice.</summary>
    public enum InvoiceAdjustType
    {
        CANCELED = 5
    }

    /// <summary>tblAdjustedInvoice.Status: 1 in use, 3 cancelled.</summary>
    public enum AdjustedInvoiceStatus
    {
        Using = 1,
        CancelUse = 3
    }

    /// <summary>tblInvoiceReplace.Status of a new link.</summary>
    public enum ReplaceStatus
    {
        Waiting = 1
    }

    /// <summary>tblInvoiceReplace.Status of a cancelled link.</summary>
    public enum InvoiceReplaceStatus
    {
        Canceled = 3
    }

    /// <summary>tblCustomer.IsKeepInvocie: 1 keeps invoice numbers and dates in order.</summary>
    public enum KeepInvoice
    {
        YES = 1
    }
}
