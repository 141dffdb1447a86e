using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Message exchanged with the tax authority for a PIT document.
    /// </summary>
    public class PersonIncomeTaxMsgModel
    {
        public long Id { get; set; }
        public string XML { get; set; }
        public Nullable<int> StatusHD { get; set; }
        public string MTLoi { get; set; }
    }
}
