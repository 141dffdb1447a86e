using System;
using System.Collections.Generic;

namespace Einvoince.Domain.API
{
    /// <summary>
    /// Invoice in the shape of the Web API (JSON), with numeric and date values typed. Only the
    /// members the mappings and the invoice jobs use are declared.
    /// </summary>
    public class HDon
    {
        /// <summary>
        /// The line list always exists: the mappings leave it alone and callers count or replace
        /// DSHHDVu.HHDVu afterwards.
        /// </summary>
        public HDon()
        {
            DSHHDVu = new DSHHDVu();
        }

        /// <summary>
        /// Unlike DSHHDVu, these parts are not created by the constructor and stay null until they
        /// are set.
        /// </summary>
        public TTChung TTChung { get; set; }
        public NBan NBan { get; set; }
        public NMua NMua { get; set; }
        public DSHHDVu DSHHDVu { get; set; }
        public TToan TToan { get; set; }
        public string MCCQT { get; set; }
    }

    public class TTChung
    {
        public string KHMSHDon { get; set; }
        public string KHHDon { get; set; }
        /// <summary>
        /// SHDon is an int, so a missing number reads as 0.
        /// </summary>
        public int SHDon { get; set; }
        /// <summary>
        /// NLap is not nullable, so an unset value is default(DateTime) rather than null.
        /// </summary>
        public DateTime NLap { get; set; }
        public string DVTTe { get; set; }
        /// <summary>
        /// TGia is decimal, unlike the text TGia of the KH file, and defaults to 0 when unset.
        /// </summary>
        public decimal TGia { get; set; }
        public string HTTToan { get; set; }
        public string PTTToan { get; set; }
        public string MBMat { get; set; }
        public string MNBo { get; set; }
        public string MTCuu { get; set; }
        public string GChu { get; set; }
        public string XML { get; set; }
        public string MSTCNhanh { get; set; }
        public string LDDSo { get; set; }
        public string DDVViec { get; set; }
        /// <summary>
        /// The delivery and transport dates are nullable because most invoices do not carry them.
        /// </summary>
        public DateTime? NDDong { get; set; }
        public string BPDDong { get; set; }
        public string KXuat { get; set; }
        public string KNhap { get; set; }
        public DateTime? NXuat { get; set; }
        public DateTime? NNhap { get; set; }
        public string TNVChuyen { get; set; }
        public string PTVChuyen { get; set; }
        public string HDSo { get; set; }
        public string HDGiua { get; set; }
        public string HDVa { get; set; }
        public string NNCap { get; set; }
        public string SPCon { get; set; }
    }

    public class NBan
    {
        public string Ten { get; set; }
        public string MST { get; set; }
        public string DChi { get; set; }
        public string LDDNBo { get; set; }
        public string HDSo { get; set; }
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
        public string STKNHang { get; set; }
        public string TNHang { get; set; }
        public string HVTNMHang { get; set; }
        public string CMND { get; set; }
        public string BSPTien { get; set; }
    }

    public class DSHHDVu
    {
        public DSHHDVu()
        {
            // Lines use the shared Base.HHDVu type, so it is the same item type across invoice
            // shapes.
            HHDVu = new List<Base.HHDVu>();
        }

        /// <summary>
        /// The setter is public, so the list is only guaranteed to exist until a caller assigns
        /// null.
        /// </summary>
        public List<Base.HHDVu> HHDVu { get; set; }
    }

    /// <summary>
    /// Totals. TSuat is the tax rate in percent (-1 not taxable, -2 not declared, -5 other); the
    /// per-rate amounts are zero for rates the invoice does not use.
    /// </summary>
    public class TToan
    {
        /// <summary>
        /// TSuat is an int, so only whole-percent rates and the negative codes fit.
        /// </summary>
        public int TSuat { get; set; }
        /// <summary>
        /// All totals are decimal and default to 0, so an unset total cannot be told apart from a
        /// real zero.
        /// </summary>
        public decimal TgTCThue { get; set; }
        public decimal TgTThue { get; set; }
        public decimal TTCKTMai { get; set; }
        public decimal TgTTTBSo { get; set; }
        public string TgTTTBChu { get; set; }
        public decimal TgTTTKKKNThue { get; set; }
        public decimal TgTSKKKNThue { get; set; }
        public decimal TgTTTKCThue { get; set; }
        public decimal TgTSKCThue { get; set; }
        /// <summary>
        /// The 0 group has no TgTThue member, unlike the 5, 8 and 10 groups, which each have three
        /// amounts.
        /// </summary>
        public decimal TgTTTThue0 { get; set; }
        public decimal TgTSTCThue0 { get; set; }
        public decimal TgTTTThue5 { get; set; }
        public decimal TgTThue5 { get; set; }
        public decimal TgTSTCThue5 { get; set; }
        public decimal TgTTTThue8 { get; set; }
        public decimal TgTThue8 { get; set; }
        public decimal TgTSTCThue8 { get; set; }
        public decimal TgTTTThue10 { get; set; }
        public decimal TgTThue10 { get; set; }
        public decimal TgTSTCThue10 { get; set; }
    }
}
