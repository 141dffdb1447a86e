using System.Collections.Generic;
using System.Xml.Serialization;

namespace Einvoince.Domain.XML.TT78.TKhai300
{
    /// <summary>
    /// Notice of erroneous invoices or documents (04/SS-HĐĐT). Property names are the element
    /// names and the declaration order is the element order.
    /// </summary>
    [XmlRoot("TBao")]
    public class TBao
    {
        /// <summary>The notice body always exists; callers fill it right after new.</summary>
        public TBao()
        {
            DLTBao = new DLTBao();
        }

        public DLTBao DLTBao { get; set; }
    }

    public class DLTBao
    {
        public string PBan { get; set; }
        public string MSo { get; set; }
        public string Ten { get; set; }
        public string Loai { get; set; }
        public string So { get; set; }
        public string NTBCCQT { get; set; }
        public string MCQT { get; set; }
        public string TCQT { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        public string MDVQHNSach { get; set; }
        public string DDanh { get; set; }
        public string NTBao { get; set; }
        public DSHDon DSHDon { get; set; }
    }

    public class DSHDon
    {
        [XmlElement("HDon")]
        public List<HDon> HDon { get; set; }
    }

    /// <summary>One invoice or document named in the notice.</summary>
    public class HDon
    {
        public string STT { get; set; }
        public string MCQTCap { get; set; }
        public string MCCQT { get; set; }
        public string KHMSHDon { get; set; }
        public string KHHDon { get; set; }
        public string SHDon { get; set; }
        public string Ngay { get; set; }
        /// <summary>
        /// Same element name, byte for byte, as Einvoince.Domain.HDon.LADHÐÐT, which reads this
        /// element back from the tax authority's reply.
        /// </summary>
        [XmlElement("LADHÐÐT")]
        public string LADHDDT { get; set; }
        public string TCTBao { get; set; }
        public string LDo { get; set; }
    }
}
