/*
 * Holds one message with its XML text and status. StatusHD is a plain int defaulting to 0, while
 * DateStatusHD may be null.
 */
namespace Einvoince.Domain
{
    using System;

    public class InvoiceMessageModel
    {
        public long Id { get; set; }
        public int StatusHD { get; set; }
        public string TaxID { get; set; }
        public string XML { get; set; }
        public Nullable<System.DateTime> DateStatusHD { get; set; }
        public string MTLoi { get; set; }
    }
}
