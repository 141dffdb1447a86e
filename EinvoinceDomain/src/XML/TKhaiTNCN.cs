using System.Collections.Generic;
using System.Xml.Serialization;

namespace Einvoince.Domain.XML
{
    /// <summary>
    /// Registration declaration for personal income tax documents. The class names carry the TNCN
    /// suffix so they do not clash with the TT78 types; the element names are those of the
    /// properties, with root TKhai. Every leaf is text.
    /// </summary>
    [XmlRoot("TKhai")]
    public class TKhaiTNCN
    {
        public DLTKhaiTNCN DLTKhai { get; set; }
    }

    public class DLTKhaiTNCN
    {
        public TTChungTNCN TTChung { get; set; }
        public NDTKhaiTNCN NDTKhai { get; set; }
    }

    public class TTChungTNCN
    {
        public string PBan { get; set; }
        public string MSo { get; set; }
        public string Ten { get; set; }
        public string HThuc { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        public string CQTQLy { get; set; }
        public string MCQTQLy { get; set; }
        public string NLHe { get; set; }
        public string DCLHe { get; set; }
        public string DCTDTu { get; set; }
        public string DTLHe { get; set; }
        public string CCu { get; set; }
        public string DDanh { get; set; }
        public string NLap { get; set; }
    }

    public class NDTKhaiTNCN
    {
        public HTCTKTruTNCN HTCTKTru { get; set; }
        public HTGuiTNCN HTGui { get; set; }
        public LHSDungTNCN LHSDung { get; set; }
        public DSCTSSDungTNCN DSCTSSDung { get; set; }
    }

    public class HTCTKTruTNCN
    {
        public string TCCNPHanh { get; set; }
    }

    public class HTGuiTNCN
    {
        public string CTTDTu { get; set; }
        public string CDVCong { get; set; }
        public string HTUDTToan { get; set; }
        public string TCCCDVu { get; set; }
    }

    public class LHSDungTNCN
    {
        public string TPHanh { get; set; }
        public string TQTCCCap { get; set; }
    }

    public class DSCTSSDungTNCN
    {
        /// <summary>Callers add certificates right after new.</summary>
        public DSCTSSDungTNCN()
        {
            CTS = new List<CTSTNCN>();
        }

        [XmlElement("CTS")]
        public List<CTSTNCN> CTS { get; set; }
    }

    public class CTSTNCN
    {
        public string STT { get; set; }
        public string TTChuc { get; set; }
        public string Seri { get; set; }
        public string TNgay { get; set; }
        public string DNgay { get; set; }
        public string HThuc { get; set; }
    }
}
