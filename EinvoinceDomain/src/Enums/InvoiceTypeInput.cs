namespace Einvoince.Domain.Enums
{
    /// <summary>
    /// InvoiceModel.InvoiceType codes compared with int: 4 is the internal transport delivery
    /// note (PXK), whose buyer address is the place of import.
    /// </summary>
    public static class InvoiceTypeInput
    {
        public const int Import4 = 4;
    }
}
