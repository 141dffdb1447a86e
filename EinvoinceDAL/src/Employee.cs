/*
 * Flat record with a long Id, string fields prefixed NNT, one nullable int, one nullable date and
 * a TCMST string. It has no navigation properties.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class Employee
    {
        public long Id { get; set; }
        public string NNTTen { get; set; }
        public string NNTMST { get; set; }
        public string NNTDChi { get; set; }
        public string NNTQTich { get; set; }
        public Nullable<int> NNTCNCTru { get; set; }
        public string NNTCMND { get; set; }
        /// <summary>
        /// NNTNgCCMND is the only date field here and may be null.
        /// </summary>
        public Nullable<System.DateTime> NNTNgCCMND { get; set; }
        public string NNTNCCMND { get; set; }
        public string NNTSDThoai { get; set; }
        public string NNTDCTDTu { get; set; }
        public string TCMST { get; set; }
    }
}
