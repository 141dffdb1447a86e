/*
 * Describes the registration declaration for XmlSerializer as a tree of classes: TKhai holds
 * DLTKhai, which holds the general part TTChung and the content part NDTKhai. The constructors
 * chain, so a new DLTKhai already has NDTKhai and NDTKhai.DSCTSSDung, but the CTS list inside it
 * starts null until a caller assigns one. Plain int properties are always written, a value of 0
 * included. The one nullable number, CMTMTTien, is left out through the ShouldSerialize method.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Einvoince.Domain.XML.TT78.TKhai
{
    /// <summary>
    /// Registration declaration (01/ĐKTĐ-HĐĐT). Property names are the element names and the
    /// declaration order is the element order.
    /// </summary>
    [XmlRoot("TKhai")]
    public class TKhai
    {
        public DLTKhai DLTKhai { get; set; }
    }

    public class DLTKhai
    {
        /// <summary>
        /// The content part always exists: the certificate list is written into it right after
        /// mapping, for delegated registrations as well.
        /// </summary>
        public DLTKhai()
        {
            // NDTKhai's own constructor creates DSCTSSDung, so new
            // DLTKhai().NDTKhai.DSCTSSDung.CTS can be assigned without a null check on the
            // parents.
            NDTKhai = new NDTKhai();
        }

        public TTChung TTChung { get; set; }
        public NDTKhai NDTKhai { get; set; }
    }

    public class TTChung
    {
        public string PBan { get; set; }
        public string MSo { get; set; }
        public string Ten { get; set; }
        /// <summary>
        /// Unlike CTS.HThuc, this field is an int, so it is written as digits and a default of 0
        /// still produces an HThuc element.
        /// </summary>
        public int HThuc { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        public string CQTQLy { get; set; }
        public string MCQTQLy { get; set; }
        public string NLHe { get; set; }
        public string DCLHe { get; set; }
        public string DCTDTu { get; set; }
        public string DTLHe { get; set; }
        public string DDanh { get; set; }
        public string NLap { get; set; }
    }

    public class NDTKhai
    {
        public NDTKhai()
        {
            // Only the holder is created here; its CTS list stays null, so callers must set a list
            // before adding certificates.
            DSCTSSDung = new DSCTSSDung();
        }

        public HTHDon HTHDon { get; set; }
        public HTGDLHDDT HTGDLHDDT { get; set; }
        public PThuc PThuc { get; set; }
        public LHDSDung LHDSDung { get; set; }
        public DSCTSSDung DSCTSSDung { get; set; }
    }

    public class HTHDon
    {
        /// <summary>
        /// CMa and KCMa are non-nullable, so they are always written, 0 included; only CMTMTTien
        /// can be omitted.
        /// </summary>
        public int CMa { get; set; }
        public int? CMTMTTien { get; set; }
        public int KCMa { get; set; }

        /// <summary>A null CMTMTTien leaves the element out instead of writing xsi:nil.</summary>
        public bool ShouldSerializeCMTMTTien()
        {
            // XmlSerializer finds this method by the name ShouldSerialize plus the property name,
            // so renaming either one silently breaks the link, and null would then be written out.
            return CMTMTTien.HasValue;
        }
    }

    public class HTGDLHDDT
    {
        public int NNTDBKKhan { get; set; }
        public int NNTKTDNUBND { get; set; }
        public int CDLTTDCQT { get; set; }
        public int CDLQTCTN { get; set; }
    }

    public class PThuc
    {
        public int CDDu { get; set; }
        public int CBTHop { get; set; }
    }

    public class LHDSDung
    {
        public int HDGTGT { get; set; }
        public int HDBHang { get; set; }
        public int HDBTSCong { get; set; }
        public int HDBHDTQGia { get; set; }
        public int HDKhac { get; set; }
        public int CTu { get; set; }
    }

    public class DSCTSSDung
    {
        /// <summary>
        /// XmlElement flattens the list, so each certificate becomes a CTS element directly inside
        /// DSCTSSDung with no wrapper. For example, two items give two sibling CTS elements, and a
        /// null list gives none.
        /// </summary>
        [XmlElement("CTS")]
        public List<CTS> CTS { get; set; }
    }

    /// <summary>A digital certificate in use.</summary>
    public class CTS
    {
        public string TTChuc { get; set; }
        public string Seri { get; set; }
        public string TNgay { get; set; }
        public string DNgay { get; set; }
        public string HThuc { get; set; }
    }

    /// <summary>Delegation of invoicing to another organisation.</summary>
    public class DKUNhiem
    {
        public string TTChuc { get; set; }
        public string MST { get; set; }
        public string TLHDon { get; set; }
        public string KHMSHDon { get; set; }
        public string KHHDon { get; set; }
        public string TNgay { get; set; }
        public string DNgay { get; set; }
        public string PThuc { get; set; }
    }
}
