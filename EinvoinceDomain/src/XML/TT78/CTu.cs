using System.Xml.Serialization;

namespace Einvoince.Domain.XML.TT78
{
    /// <summary>
    /// Personal income tax withholding document (TT78). Property names are the element names and
    /// the declaration order is the element order; every leaf is text.
    /// </summary>
    [XmlRoot("CTu")]
    public class CTu
    {
        public DLCTu DLCTu { get; set; }
        public string DLQRCode { get; set; }
        public string MCCQT { get; set; }
    }

    public class DLCTu
    {
        public TTChung TTChung { get; set; }
        public NDCTu NDCTu { get; set; }
    }

    public class TTChung
    {
        public string PBan { get; set; }
        public string THDon { get; set; }
        public string MSCTu { get; set; }
        public string KHCTu { get; set; }
        public string SCTu { get; set; }
        public string NLap { get; set; }
        public TTHDLQuanThueTNCN TTHDLQuan { get; set; }
    }

    /// <summary>Reference to the document that this one adjusts or replaces.</summary>
    public class TTHDLQuanThueTNCN
    {
        public string TCCTu { get; set; }
        public string LCTCLQuan { get; set; }
        public string KHMSCTCLQuan { get; set; }
        public string KHCTCLQuan { get; set; }
        public string SCTCLQuan { get; set; }
        public string NLCTCLQuan { get; set; }
        public string GChu { get; set; }
    }

    public class NDCTu
    {
        public TCTTNhap TCTTNhap { get; set; }
        public NNT NNT { get; set; }
        public TTNCNKTru TTNCNKTru { get; set; }
    }

    /// <summary>The organisation that pays the income and withholds the tax.</summary>
    public class TCTTNhap
    {
        public string Ten { get; set; }
        public string MST { get; set; }
        public string SDThoai { get; set; }
        public string DChi { get; set; }
    }

    /// <summary>The taxpayer.</summary>
    public class NNT
    {
        public string Ten { get; set; }
        public string MST { get; set; }
        public string CMND { get; set; }
        public string NgCCMND { get; set; }
        public string NCCMND { get; set; }
        public string DChi { get; set; }
        public string QTich { get; set; }
        public string CNCTru { get; set; }
        public string SDThoai { get; set; }
        public string DCTDTu { get; set; }
    }

    /// <summary>Income paid and tax withheld.</summary>
    public class TTNCNKTru
    {
        public string KTNhap { get; set; }
        public string TTNCThue { get; set; }
        public string TTNTThue { get; set; }
        public string Thang { get; set; }
        public string TThang { get; set; }
        public string DThang { get; set; }
        public string BHiem { get; set; }
        public string Nam { get; set; }
        public string SThue { get; set; }
        public string STNCDNhan { get; set; }
    }
}
