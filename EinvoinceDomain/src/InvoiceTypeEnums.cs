namespace Einvoince.Domain
{
    /// <summary>tblIvoice.InvoiceType when none is stored.</summary>
    public enum InvoiceType
    {
        Original = 0
    }

    /// <summary>
    /// tblIvoice.InvoiceTypeType: 0 when none is stored; 11 and 12 are the forms whose
    /// pre-tax total is the total after discount.
    /// </summary>
    public enum InvoiceTypeType
    {
        None = 0,
        IncrementalInvoice = 11,
        AdjustIncrementInvoice = 12
    }

    /// <summary>tblIvoice.InvoiceType of the pharmacy invoice (VAT form).</summary>
    public enum InvoiceTypes
    {
        hoadonphatsinhtrongquatrinhtauxuathang = 1
    }

    /// <summary>tblIvoice.InvoiceTypeType of the pharmacy invoice, whose lines carry InvoiceDetailPharmacy.</summary>
    public enum InvoiceTypeTypes
    {
        bandochobacxi = 10
    }

    /// <summary>tblIvoice.InvoiceTypeType of the pharmacy invoice.</summary>
    public enum EInvoiceTypeTypePharmacy
    {
        Pharmacy = 10
    }
}
