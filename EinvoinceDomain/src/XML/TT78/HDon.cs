using System.Collections.Generic;
using System.Xml.Serialization;

namespace Einvoince.Domain.XML.TT78.HDon
{
    /// <summary>
    /// TT78 electronic invoice. Property names are the element names and the declaration order is
    /// the element order written by XmlSerializer. Amounts stay text, as they appear in the XML.
    /// </summary>
    [XmlRoot("HDon")]
    public class HDon
    {
        public DLHDon DLHDon { get; set; }
        public string MCCQT { get; set; }
    }

    public class DLHDon
    {
        public TTChung TTChung { get; set; }
        public NDHDon NDHDon { get; set; }
    }

    public class TTChung
    {
        public string PBan { get; set; }
        public string THDon { get; set; }
        public string KHMSHDon { get; set; }
        public string KHHDon { get; set; }
        public string SHDon { get; set; }
        public string NLap { get; set; }
        /// <summary>Null leaves the element out.</summary>
        public string HDDCKPTQuan { get; set; }
        public string SBKe { get; set; }
        public string NBKe { get; set; }
        public string DVTTe { get; set; }
        public string TGia { get; set; }
        public string HTTToan { get; set; }
        public string MSTTCGP { get; set; }
        public TTHDLQuan TTHDLQuan { get; set; }
    }

    /// <summary>Reference to the invoice that this one adjusts or replaces.</summary>
    public class TTHDLQuan
    {
        public string KHMSHDCLQuan { get; set; }
        /// <summary>The callers spell the property this way; the element is KHHDCLQuan.</summary>
        [XmlElement("KHHDCLQuan")]
        public string KHHDHDCLQuan { get; set; }
        public string SHDCLQuan { get; set; }
    }

    public class NDHDon
    {
        /// <summary>
        /// The goods list always exists, so callers can read or replace DSHHDVu.HHDVu after a
        /// mapping or a deserialisation that left it out.
        /// </summary>
        public NDHDon()
        {
            DSHHDVu = new DSHHDVu();
        }

        public NBan NBan { get; set; }
        public NMua NMua { get; set; }
        public DSHHDVu DSHHDVu { get; set; }
        public TToan TToan { get; set; }
    }

    public class NBan
    {
        public string Ten { get; set; }
        public string MST { get; set; }
        public string DChi { get; set; }
        public string SDThoai { get; set; }
        public string DCTDTu { get; set; }
        public string STKNHang { get; set; }
        public string TNHang { get; set; }
        public string Fax { get; set; }
        public string Website { get; set; }
        public string LDDNBo { get; set; }
        public string HDKTSo { get; set; }
        public string HDKTNgay { get; set; }
        public string HDSo { get; set; }
        public string HVTNXHang { get; set; }
        public string TNVChuyen { get; set; }
        public string PTVChuyen { get; set; }
    }

    public class NMua
    {
        public string Ten { get; set; }
        public string MST { get; set; }
        public string DChi { get; set; }
        public string SDThoai { get; set; }
        public string DCTDTu { get; set; }
        public string HVTNMHang { get; set; }
        public string STKNHang { get; set; }
        public string TNHang { get; set; }
        public string CCCDan { get; set; }
        public string CMND { get; set; }
    }

    public class DSHHDVu
    {
        public DSHHDVu()
        {
            HHDVu = new List<HHDVu>();
        }

        [XmlElement("HHDVu")]
        public List<HHDVu> HHDVu { get; set; }
    }

    /// <summary>One line of goods or services.</summary>
    public class HHDVu
    {
        public int TChat { get; set; }
        public string STT { get; set; }
        public string MHHDVu { get; set; }
        public string THHDVu { get; set; }
        public string DVTinh { get; set; }
        public string SLuong { get; set; }
        public string DGia { get; set; }
        public string TLCKhau { get; set; }
        public string STCKhau { get; set; }
        public string ThTien { get; set; }
        public string TSuat { get; set; }
    }

    public class TToan
    {
        public string TgTCThue { get; set; }
        public string TgTThue { get; set; }
        public DSLPhi DSLPhi { get; set; }
        public string TTCKTMai { get; set; }
        public string TGTKhac { get; set; }
        public string TgTTTBSo { get; set; }
        public string TgTTTBChu { get; set; }
    }

    /// <summary>
    /// Totals per tax rate (element of TToan). Only the Web API model names the type; no caller
    /// reads its rows, so none are declared.
    /// </summary>
    public class THTTLTSuat
    {
    }

    /// <summary>Fees list.</summary>
    public class DSLPhi
    {
        [XmlElement("LPhi")]
        public List<LPhi> LPhi { get; set; }
    }

    public class LPhi
    {
        public string TPhi { get; set; }
    }
}
