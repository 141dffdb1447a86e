/*
 * Records one XML text with its time, CustomerId, MNTNhan value and an IsReceive flag; the key is
 * the lowercase id.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class LogMessage
    {
        public string MNTNhan { get; set; }
        public System.DateTime Time { get; set; }
        public string XML { get; set; }
        public bool IsReceive { get; set; }
        public int CustomerId { get; set; }
        public int id { get; set; }
    }
}
