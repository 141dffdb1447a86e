/*
 * Maps a notice document to XML through XmlSerializer attributes. TBao is the outer element
 * holding DLTBao and STBao. DLTBao holds header strings plus a DSLDKTNhan list and a DSHDon list,
 * and each HDon entry can carry its own DSLDKTNhan. Every leaf value is a string, so the
 * serializer copies text as it stands without parsing dates or numbers.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Einvoince.Domain
{
    /// <summary>
    /// XmlRoot names the element only when LDo is the top-level object being serialized. When LDo
    /// is nested, the name comes from the XmlElement on the owning property.
    /// </summary>
    [XmlRoot(ElementName = "LDo")]
    public class LDo
    {
        [XmlElement(ElementName = "MLoi")]
        public string MLoi { get; set; }
        [XmlElement(ElementName = "MTa")]
        public string MTa { get; set; }
        [XmlElement(ElementName = "MTLoi")]
        public string MTLoi { get; set; }
        [XmlElement(ElementName = "HDXLy")]
        public string HDXLy { get; set; }
        [XmlElement(ElementName = "GChu")]
        public string GChu { get; set; }
    }

    [XmlRoot(ElementName = "DSLDKTNhan")]
    public class DSLDKTNhan
    {
        /// <summary>
        /// XmlElement on a List writes each LDo as a direct child of DSLDKTNhan with no extra
        /// wrapper element, and it reads repeated LDo children back into the list.
        /// </summary>
        [XmlElement(ElementName = "LDo")]
        public List<LDo> LDo { get; set; }
    }

    [XmlRoot(ElementName = "HDon")]
    public class HDon
    {
        /// <summary>
        /// A string rather than a DateTime, so whatever text the XML holds is kept without date
        /// parsing.
        /// </summary>
        [XmlElement(ElementName = "NLap")]
        public string NLap { get; set; }
        [XmlElement(ElementName = "MCQTCap")]
        public string MCQTCap { get; set; }
        [XmlElement(ElementName = "KHMSHDon")]
        public string KHMSHDon { get; set; }
        [XmlElement(ElementName = "KHHDon")]
        public string KHHDon { get; set; }
        [XmlElement(ElementName = "SHDon")]
        public string SHDon { get; set; }
        /// <summary>
        /// The element name contains non-ASCII characters. XmlSerializer matches names exactly, so
        /// incoming XML must use the same characters.
        /// </summary>
        [XmlElement(ElementName = "LADHÐÐT")]
        public string LADHÐÐT { get; set; }
        [XmlElement(ElementName = "TCTBao")]
        public string TCTBao { get; set; }
        [XmlElement(ElementName = "TTTNCCQT")]
        public string TTTNCCQT { get; set; }
        /// <summary>
        /// XmlSerializer leaves null properties out of its output, so an HDon without this list
        /// writes no DSLDKTNhan element.
        /// </summary>
        [XmlElement(ElementName = "DSLDKTNhan")]
        public DSLDKTNhan DSLDKTNhan { get; set; }
    }

    [XmlRoot(ElementName = "DSHDon")]
    public class DSHDon
    {
        [XmlElement(ElementName = "HDon")]
        public List<HDon> HDon { get; set; }
    }

    [XmlRoot(ElementName = "DLTBao")]
    public class DLTBao
    {
        [XmlElement(ElementName = "STTThe")]
        public string STTThe { get; set; }
        [XmlElement(ElementName = "DSLDKTNhan")]
        public DSLDKTNhan DSLDKTNhan { get; set; }
        [XmlElement(ElementName = "DSHDon")]
        public DSHDon DSHDon { get; set; }

        [XmlElement(ElementName = "PBan")]
        public string PBan { get; set; }
        [XmlElement(ElementName = "MSo")]
        public string MSo { get; set; }
        [XmlElement(ElementName = "Ten")]
        public string Ten { get; set; }
        [XmlElement(ElementName = "DDanh")]
        public string DDanh { get; set; }
        [XmlElement(ElementName = "TCQTCTren")]
        public string TCQTCTren { get; set; }
        [XmlElement(ElementName = "TCQT")]
        public string TCQT { get; set; }
        [XmlElement(ElementName = "TNNT")]
        public string TNNT { get; set; }
        [XmlElement(ElementName = "MST")]
        public string MST { get; set; }
        [XmlElement(ElementName = "MDVQHNSach")]
        public string MDVQHNSach { get; set; }
        [XmlElement(ElementName = "MGDDTu")]
        public string MGDDTu { get; set; }
        [XmlElement(ElementName = "TGNhan")]
        public string TGNhan { get; set; }
        [XmlElement(ElementName = "HThuc")]
        public string HThuc { get; set; }
        [XmlElement(ElementName = "CDanh")]
        public string CDanh { get; set; }
    }

    [XmlRoot(ElementName = "STBao")]
    public class STBao
    {
        [XmlElement(ElementName = "So")]
        public string So { get; set; }
        [XmlElement(ElementName = "NTBao")]
        public string NTBao { get; set; }
    }

    [XmlRoot(ElementName = "TBao")]
    public class TBao
    {
        [XmlElement(ElementName = "DLTBao")]
        public DLTBao DLTBao { get; set; }
        [XmlElement(ElementName = "STBao")]
        public STBao STBao { get; set; }
    }
}
