/*
 * Holds the delegate party's tax code, name, address, phone, email and bank account for one
 * tblIvoice, reached through the navigation property.
 */
namespace Einvoince.DAL
{
    public partial class DelegateInvoice
    {
        public long InvoiceId { get; set; }
        public string DelegateTaxcode { get; set; }
        public string DelegateName { get; set; }
        public string DelegateAddress { get; set; }
        public string DelegatePhone { get; set; }
        public string DelegateEmail { get; set; }
        public string DelegateBankAcc { get; set; }
    
        public virtual tblIvoice tblIvoice { get; set; }
    }
}
