using System.Collections.Generic;
using System.Xml.Serialization;

namespace Einvoince.Domain.PT
{
    /// <summary>
    /// Invoice report for the provincial tax office: one HDon per invoice, each carrying its lines.
    /// Amounts and dates are already formatted as text by the report mapping.
    /// </summary>
    [XmlRoot("Request")]
    public class Request
    {
        [XmlElement("HDon")]
        public List<HDon> HDon { get; set; }
    }

    public class HDon
    {
        /// <summary>Invoice Id; the lines and the adjusted/replaced invoices are matched on it.</summary>
        public long MHDon { get; set; }
        public string MTCHDon { get; set; }
        public string LHDon { get; set; }
        public string THDon { get; set; }
        public string KHMSHDon { get; set; }
        public string KHHDon { get; set; }
        public string SHDon { get; set; }
        public int TTHDon { get; set; }
        public string TDLap { get; set; }
        public bool TTICDoi { get; set; }
        public string TDICDoi { get; set; }
        public string DVTTe { get; set; }
        public string TGia { get; set; }
        public string TNBan { get; set; }
        public string MSTNBan { get; set; }
        public string DCNBan { get; set; }
        public string TNMua { get; set; }
        public string MSTNMua { get; set; }
        public string DCNMua { get; set; }
        public string MSTNCCap { get; set; }
        public string MCQThue { get; set; }
        public string TgTHang { get; set; }
        public string TgTThue { get; set; }
        public string TgTTTBSo { get; set; }
        public string CTCHDon { get; set; }
        [XmlElement("HHDVu")]
        public List<HHDVu> HHDVu { get; set; }
        /// <summary>Reason, Id and date of the invoice that this one adjusts or replaces, or is
        /// adjusted or replaced by.</summary>
        public string LDXLy { get; set; }
        public long MHDSXLy { get; set; }
        public string NHDSXLy { get; set; }
    }

    public class HHDVu
    {
        public string STTu { get; set; }
        public string THHDVu { get; set; }
        public string DVTinh { get; set; }
        public string DGia { get; set; }
        public string SLuong { get; set; }
        public string ThTien { get; set; }
        public string TSuat { get; set; }
    }
}
