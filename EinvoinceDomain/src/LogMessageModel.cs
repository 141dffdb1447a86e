/*
 * Holds one logged message. XML and PrettyXML are separate strings, and nothing here derives one
 * from the other.
 */
using System;

namespace Einvoince.Domain
{
    public class LogMessageModel
    {
        public int Id { get; set; }
        public string MNTNhan { get; set; }
        public DateTime Time { get; set; }
        public string XML { get; set; }
        public bool IsReceive { get; set; }
        public string MaTD { get; set; }
        public string MLTDiep { get; set; }
        public string PrettyXML { get; set; }
    }
}
