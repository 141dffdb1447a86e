/*
 * Describes the invoice-data summary table for XmlSerializer: BTHDLieu holds DLBTHop, which holds
 * TTChung and NDBTHDLieu, then DSDLieu, then the flattened DLieu rows. The constructors chain, so
 * a new DLBTHop already reaches DSDLieu, but the DLieu list itself starts null. Each nullable
 * number is paired with a ShouldSerialize method, so a null value drops its element, while plain
 * ints are always written.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Einvoince.Domain.XML.TT78.TKhai400
{
    /// <summary>
    /// Summary table of invoice data (01/TH-HĐĐT). Property names are the element names and the
    /// declaration order is the element order. Optional numbers are left out when null.
    /// </summary>
    [XmlRoot("BTHDLieu")]
    public class BTHDLieu
    {
        public DLBTHop DLBTHop { get; set; }
    }

    public class DLBTHop
    {
        /// <summary>The data list always exists; callers set DSDLieu.DLieu after mapping.</summary>
        public DLBTHop()
        {
            // NDBTHDLieu's constructor in turn creates DSDLieu, so the chain down to DSDLieu is
            // ready before mapping.
            NDBTHDLieu = new NDBTHDLieu();
        }

        public TTChung TTChung { get; set; }
        public NDBTHDLieu NDBTHDLieu { get; set; }
    }

    public class TTChung
    {
        public string PBan { get; set; }
        public string MSo { get; set; }
        public string Ten { get; set; }
        /// <summary>
        /// SBTHDLieu, LDau, HDDIn and LHHoa are non-nullable, so each is written even when 0.
        /// </summary>
        public int SBTHDLieu { get; set; }
        public string LKDLieu { get; set; }
        public string KDLieu { get; set; }
        public int LDau { get; set; }
        /// <summary>
        /// A value of 2 writes a BSLThu element with 2, and null writes nothing because of
        /// ShouldSerializeBSLThu.
        /// </summary>
        public int? BSLThu { get; set; }
        public string NLap { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        public string DVTTe { get; set; }
        public int HDDIn { get; set; }
        public int LHHoa { get; set; }

        public bool ShouldSerializeBSLThu()
        {
            return BSLThu.HasValue;
        }
    }

    public class NDBTHDLieu
    {
        public NDBTHDLieu()
        {
            DSDLieu = new DSDLieu();
        }

        public DSDLieu DSDLieu { get; set; }
    }

    public class DSDLieu
    {
        /// <summary>
        /// Each row is written as a DLieu element directly under DSDLieu, with no extra wrapper.
        /// For example, three rows give three DLieu siblings, and a null list gives none.
        /// </summary>
        [XmlElement("DLieu")]
        public List<DLieu> DLieu { get; set; }
    }

    /// <summary>One summarised invoice line.</summary>
    public class DLieu
    {
        public string STT { get; set; }
        public string KHMSHDon { get; set; }
        public string KHHDon { get; set; }
        public string SHDon { get; set; }
        public string NLap { get; set; }
        public string TNMua { get; set; }
        public string MSTNMua { get; set; }
        public string MHHDVu { get; set; }
        public string THHDVu { get; set; }
        public string DVTinh { get; set; }
        public string SLuong { get; set; }
        public string TTCThue { get; set; }
        public string TSuat { get; set; }
        public string TgTThue { get; set; }
        public string TgTTToan { get; set; }
        public string TGia { get; set; }
        /// <summary>
        /// TThai is always written, so a row left at 0 still carries the element.
        /// </summary>
        public int TThai { get; set; }
        public int? LHDCLQuan { get; set; }
        public string KHMSHDCLQuan { get; set; }
        public string KHHDCLQuan { get; set; }
        /// <summary>
        /// Unlike the text fields KHMSHDCLQuan and KHHDCLQuan, this number is nullable, and
        /// ShouldSerializeSHDCLQuan leaves it out when null.
        /// </summary>
        public int? SHDCLQuan { get; set; }
        public string LKDLDChinh { get; set; }
        public string KDLDChinh { get; set; }
        public string STBao { get; set; }
        /// <summary>Written as a date (yyyy-MM-dd).</summary>
        [XmlElement(DataType = "date")]
        public DateTime? NTBao { get; set; }
        public string GChu { get; set; }

        public bool ShouldSerializeLHDCLQuan()
        {
            return LHDCLQuan.HasValue;
        }

        public bool ShouldSerializeSHDCLQuan()
        {
            return SHDCLQuan.HasValue;
        }

        /// <summary>
        /// With the date data type, only the date part of the value is written, and any time of day
        /// is dropped.
        /// </summary>
        public bool ShouldSerializeNTBao()
        {
            return NTBao.HasValue;
        }
    }
}
