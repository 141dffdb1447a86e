/*
 * Holds a signed item's id, a sign date, a separate text time, and the XML as a string.
 */
using System;

namespace Einvoince.Domain
{
    public class SignModel
    {
        public long Id { get; set; }
        public DateTime signdate { get; set; }
        public string SignTime { get; set; }
        public string xml { get; set; }
    }
}
