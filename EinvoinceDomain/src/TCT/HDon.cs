using System.Collections.Generic;
using System.Xml.Serialization;

namespace Einvoince.Domain.TCT
{
    /// <summary>
    /// Tax-authority-format invoice file (root HDon with Id="92TBTCT"), read by the viewer. Every
    /// leaf is text except the payment method and the line type.
    /// </summary>
    [XmlRoot("HDon")]
    public class HDon
    {
        public DLHDon DLHDon { get; set; }
    }

    public class DLHDon
    {
        public TTChung TTChung { get; set; }
        public NDHDon NDHDon { get; set; }
    }

    public class TTChung
    {
        public string THDon { get; set; }
        public string KHMSHDon { get; set; }
        public string KHHDon { get; set; }
        public string SHDon { get; set; }
        public string MTCuu { get; set; }
        public string NLap { get; set; }
        public string DVTTe { get; set; }
        public string TGia { get; set; }
        /// <summary>1 cash, 2 transfer, 3 cash or transfer, 5 no payment.</summary>
        public int HTTToan { get; set; }
    }

    public class NDHDon
    {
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
    }

    public class NMua
    {
        public string Ten { get; set; }
        public string MST { get; set; }
        public string DChi { get; set; }
    }

    public class DSHHDVu
    {
        [XmlElement("HHDVu")]
        public List<HHDVu> HHDVu { get; set; }
    }

    public class HHDVu
    {
        public int TChat { get; set; }
        public string STT { get; set; }
        public string MHHDVu { get; set; }
        public string THHDVu { get; set; }
        public string DVTinh { get; set; }
        public string SLuong { get; set; }
        public string DGia { get; set; }
        public string ThTien { get; set; }
        public string TSuat { get; set; }
    }

    public class TToan
    {
        public string TgTTTBSo { get; set; }
        public string TgTTTBChu { get; set; }
    }
}
