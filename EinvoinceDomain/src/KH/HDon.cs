/*
 * Maps the customer-format invoice XML onto classes for XmlSerializer: HDon wraps DLHDon, which
 * splits into general data (TTChung), content (NDHDon) and extra fields (TTKhac), and NDHDon holds
 * seller, buyer, lines and totals. Element names follow the property names, and every list is
 * marked XmlElement, so its items sit directly in the parent element without a wrapper. An absent
 * element leaves its property null, so readers must null-check each level before going down.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Einvoince.Domain.KH
{
    /// <summary>
    /// Customer-format invoice file (root HDon with Id="19KHCT"), read by the viewer. Extra data
    /// comes as TTKhac lists of TTin field/value pairs. Every leaf except the line type is text.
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
        public TTKhac TTKhac { get; set; }
    }

    public class TTChung
    {
        public string THDon { get; set; }
        public string TDLap { get; set; }
        public string SHDon { get; set; }
        public string KHHDon { get; set; }
        public string KHMSHDon { get; set; }
        public string TGia { get; set; }
        public string DVTTe { get; set; }
        public string TChat { get; set; }
        public TTKhac TTKhac { get; set; }
    }

    public class TTKhac
    {
        /// <summary>
        /// XmlElement makes each TTin child of TTKhac one item; without it the serializer would
        /// expect an outer TTin element wrapping the items.
        /// </summary>
        [XmlElement("TTin")]
        public List<TTin> TTin { get; set; }
    }

    /// <summary>One extra field: TTruong names it, DLieu holds its value.</summary>
    public class TTin
    {
        public string TTruong { get; set; }
        public string DLieu { get; set; }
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
        public string LDDNBo { get; set; }
        public string DCKXHang { get; set; }
        public string TNVChuyen { get; set; }
        public string HDSo { get; set; }
        public string PTVChuyen { get; set; }
        public TTKhac TTKhac { get; set; }
    }

    public class NMua
    {
        public string Ten { get; set; }
        public string MST { get; set; }
        public string DChi { get; set; }
        public TTKhac TTKhac { get; set; }
    }

    public class DSHHDVu
    {
        [XmlElement("HHDVu")]
        public List<HHDVu> HHDVu { get; set; }
    }

    public class HHDVu
    {
        /// <summary>
        /// TChat is the only int leaf, so its text must parse as an integer; other text, including
        /// an empty element, makes deserialization fail.
        /// </summary>
        public int TChat { get; set; }
        public string STT { get; set; }
        public string Ten { get; set; }
        public string DVTinh { get; set; }
        /// <summary>
        /// Quantity, price and amount stay as text, so callers do their own number parsing.
        /// </summary>
        public string SLuong { get; set; }
        public string DGia { get; set; }
        public string ThTien { get; set; }
        public string TSuat { get; set; }
    }

    public class TToan
    {
        public THTTLTSuat THTTLTSuat { get; set; }
        public string TgTCThue { get; set; }
        public string TgTThue { get; set; }
        public string TgTTTBSo { get; set; }
        public string TgTTTBChu { get; set; }
    }

    /// <summary>Totals per tax rate, one LTSuat per rate used.</summary>
    public class THTTLTSuat
    {
        /// <summary>
        /// Uses the same flat-list mapping as TTKhac: each LTSuat element directly under THTTLTSuat
        /// becomes one item.
        /// </summary>
        [XmlElement("LTSuat")]
        public List<LTSuat> LTSuat { get; set; }
    }

    public class LTSuat
    {
        public string TSuat { get; set; }
        public string ThTien { get; set; }
        public string TThue { get; set; }
    }
}
