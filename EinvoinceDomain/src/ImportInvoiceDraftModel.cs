/*
 * Two row shapes for a draft import: ImportInvoiceDraftModel holds the header values and keeps its
 * lines in Details, and ImportInvoiceDraftDetailModel holds a single line. The header's Schema
 * names EIV_ImportInvoiceDraft with an empty PrimaryKey, and neither class uses DataField.
 */
namespace Einvoince.Domain
{
    using Einvoince.Domain.EO;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    [Schema(Name = "EIV_ImportInvoiceDraft", PrimaryKey = "", IsIdentity = false, AutoIDColumnName = "", Comment = "")]
    public partial class ImportInvoiceDraftModel
    {
        public string Ma_PXK { get; set; }
        public string Mau_so { get; set; }
        public string Ky_hieu { get; set; }
        public string Lenh_dieu_dong_so { get; set; }
        public string Hop_dong_kinh_te_so { get; set; }
        public string Ngay_dieu_dong { get; set; }
        public string Phong_ban { get; set; }
        public string Ve_viec { get; set; }
        public string Nguoi_nhan { get; set; }
        public string Ma_so_thue { get; set; }
        public string Nguoi_van_chuyen { get; set; }
        public string Hop_dong_so { get; set; }
        public string Phuong_tien_VC { get; set; }
        public string Kho_xuat { get; set; }
        public string Nguon { get; set; }
        public string Kho_nhap { get; set; }
        /// <summary>
        /// The three totals and Ty_gia are non-nullable decimals, so an unset value is 0, while
        /// date values such as Ngay_dieu_dong stay strings.
        /// </summary>
        public decimal Tong_Tien_Hang_Hoa { get; set; }
        public decimal Tong_Tien_Thue { get; set; }
        public decimal Tong_Cong { get; set; }
        public string Tien_chu { get; set; }
        public string Ngay_xuat_kho { get; set; }
        public string Ngay_nhap_kho { get; set; }
        public string Loai_tien { get; set; }
        public decimal Ty_gia { get; set; }
        public string Ten_nguoi_xuat_hang { get; set; }
        public string Ten_nguoi_nhan_hang { get; set; }
        public List<ImportInvoiceDraftDetailModel> Details { get; set; }
        public ImportInvoiceDraftModel()
        {
            // Details starts empty rather than null, so lines can be added to a fresh instance
            // without a null check.
            Details = new List<ImportInvoiceDraftDetailModel>();
        }
    }

    public class ImportInvoiceDraftDetailModel
    {
        public int Tinh_chat { get; set; }
        public string Ten_san_pham { get; set; }
        public string Ma_so { get; set; }
        public string Don_vi_tinh { get; set; }
        public string Thuc_xuat { get; set; }
        public string Thuc_nhap { get; set; }
        /// <summary>
        /// Don_gia, Thanh_tien and VAT are strings while Tien_thue and Tong_Tien_Sau_Thue are
        /// decimals, so any arithmetic across them needs the strings parsed first.
        /// </summary>
        public string Don_gia { get; set; }
        public string Thanh_tien { get; set; }
        public string VAT { get; set; }
        public decimal Tien_thue { get; set; }
        public decimal Tong_Tien_Sau_Thue { get; set; }
        public string Ty_le_CK { get; set; }
        public string Tien_chiet_khau { get; set; }
    }
}
