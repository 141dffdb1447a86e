/*
 * Holds an XML string with an optional StatusHD, its DateStatusHD and an MTLoi text, keyed by a
 * long Id.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class PersonalIncomeTaxMessage
    {
        public long Id { get; set; }
        public Nullable<int> StatusHD { get; set; }
        public string XML { get; set; }
        public Nullable<System.DateTime> DateStatusHD { get; set; }
        public string MTLoi { get; set; }
    }
}
