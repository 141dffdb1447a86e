namespace Einvoince.Domain
{
    /// <summary>
    /// Kind of input-invoice licence (InputInvoiceLicenseModel.LicenseType). No caller names a
    /// member, so none is declared.
    /// </summary>
    public enum eLicenseType
    {
    }
}
