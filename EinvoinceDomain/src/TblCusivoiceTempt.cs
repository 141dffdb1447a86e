namespace Einvoince.Domain
{
    /// <summary>
    /// Code lists of the invoice form (tblCusivoiceTempt): InvoiceType and Type, the latter copied
    /// to the invoice's InvoiceTypeType.
    /// </summary>
    public class TblCusivoiceTempt
    {
        public enum InvoiceTypeValue
        {
            Normal = 1
        }

        /// <summary>6 forms whose lines carry their own tax and total; 9 forms without goods lines.</summary>
        public enum InvoiceTypeTypeValue
        {
            TaxInvoices = 6,
            UnregisteredInvoices = 9
        }
    }
}
