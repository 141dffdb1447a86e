/*
 * Stores a StatusHD code with its date, a TaxID, XML text and MTLoi text for one tblIvoice, which
 * is reached through the virtual navigation.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class InvoiceMessage
    {
        public long Id { get; set; }
        public int StatusHD { get; set; }
        public string TaxID { get; set; }
        public string XML { get; set; }
        public Nullable<System.DateTime> DateStatusHD { get; set; }
        public string MTLoi { get; set; }
    
        public virtual tblIvoice tblIvoice { get; set; }
    }
}
