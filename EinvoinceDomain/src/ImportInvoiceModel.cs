/*
 * Holds one imported invoice header with its detail rows, and the constructor sets Details to an
 * empty list so rows can be added at once. Monetary values are decimals that read 0 when never
 * set, which cannot be told apart from a real zero. Rates and many descriptive values are strings
 * stored as read. No member computes any other, so the group totals, discounts and grand totals
 * are each filled independently by the code that builds the model.
 */
namespace Einvoince.Domain
{
    using System.Collections.Generic;

    public class ImportInvoiceModel
    {
        public string Ma_hoa_don { get; set; }
        public string Mau_so { get; set; }
        public string Ky_hieu { get; set; }
        public string Ma_so_thue { get; set; }
        public string Ten_khach_hang { get; set; }
        public string Ten_cong_ty { get; set; }
        public string Dia_chi { get; set; }
        public string Email { get; set; }
        public string Loai_tien { get; set; }
        public string So_tai_khoan { get; set; }
        public string Ten_ngan_hang { get; set; }
        public string Hinh_thuc_thanh_toan { get; set; }
        /// <summary>
        /// Ty_gia defaults to 0 rather than 1 when left unset, so any multiplication by it gives 0.
        /// </summary>
        public decimal Ty_gia { get; set; }
        public string Thue_khac { get; set; }
        public string Phi_khac { get; set; }
        /// <summary>
        /// VAT, VAT_Phi_dich_vu and VAT_Phi_phu_thu are strings while the matching money fields are
        /// decimals, so a rate has to be parsed before it can be used in arithmetic.
        /// </summary>
        public string VAT { get; set; }
        public decimal Tong_Tien_Hang_Hoa { get; set; }
        public decimal Tong_Tien_Thue { get; set; }
        public decimal Tong_Cong { get; set; }
        public decimal Phi_dich_vu { get; set; }
        public string VAT_Phi_dich_vu { get; set; }
        public decimal Tien_VAT_Phi_dich_vu { get; set; }
        public decimal Phi_phu_thu { get; set; }
        public string VAT_Phi_phu_thu { get; set; }
        public decimal Tien_VAT_phu_thu { get; set; }
        public decimal Tong_cac_khoan_tren { get; set; }
        public decimal Tong_cong_phi_phu_thu { get; set; }
        public decimal Tong_cong_phi_dich_vu { get; set; }
        /// <summary>
        /// Each suffix (khong_chiu_thue, KKKNT, 0, 5, 8, 10) forms its own set of fields. Nothing
        /// here checks or computes any relation among the fields of one set or across sets.
        /// </summary>
        public decimal Tong_tien_truoc_thue_khong_chiu_thue { get; set; }
        public decimal Tong_tien_khong_chiu_thue { get; set; }
        public decimal Tong_tien_truoc_thue_KKKNT { get; set; }
        public decimal Tong_tien_KKKNT { get; set; }
        public decimal Tong_tien_truoc_thue_0 { get; set; }
        public decimal Tong_tien_0 { get; set; }
        public decimal Tong_tien_truoc_thue_5 { get; set; }
        public decimal Tong_tien_thue_5 { get; set; }
        public decimal Tong_tien_5 { get; set; }
        public decimal Tong_tien_truoc_thue_8 { get; set; }
        public decimal Tong_tien_thue_8 { get; set; }
        public decimal Tong_tien_8 { get; set; }
        public decimal Tong_tien_truoc_thue_10 { get; set; }
        public decimal Tong_tien_thue_10 { get; set; }
        public decimal Tong_tien_10 { get; set; }
        public string Tien_chu { get; set; }
        public decimal Phi_khong_thu_ho { get; set; }
        public decimal Phi_bao_ve_moi_truong { get; set; }
        public decimal Phi_dich_vu_moi_truong_rung { get; set; }
        public decimal Thue_tai_nguyen_nuoc { get; set; }
        public string Ma_khach_hang { get; set; }
        /// <summary>
        /// The discount fields follow the same suffixes as the totals above, and each pair is set
        /// independently.
        /// </summary>
        public decimal Chiet_khau_No { get; set; }
        public decimal Tong_Tien_Sau_Chiet_Khau_No { get; set; }
        public decimal Chiet_khau_0 { get; set; }
        public decimal Tong_Tien_Sau_Chiet_Khau_0 { get; set; }
        public decimal Chiet_khau_5 { get; set; }
        public decimal Tong_Tien_Sau_Chiet_Khau_5 { get; set; }
        public decimal Chiet_khau_8 { get; set; }
        public decimal Tong_Tien_Sau_Chiet_Khau_8 { get; set; }
        public decimal Chiet_khau_10 { get; set; }
        public decimal Tong_Tien_Sau_Chiet_Khau_10 { get; set; }
        public decimal Chiet_khau { get; set; }
        public decimal Tong_Tien_Sau_Chiet_Khau { get; set; }
        public string An_ten_khach_hang { get; set; }
        public string Tien_chu_EN { get; set; }
        public string Le_phi_san_bay { get; set; }
        public string Phi_chieu_roi_an_ninh { get; set; }
        /// <summary>
        /// From here on the values are plain strings, so no format check happens when they are set.
        /// </summary>
        public string Ma_PXK { get; set; }
        public string Lenh_dieu_dong_so { get; set; }
        public string Hop_dong_kinh_te_so { get; set; }
        public string Ngay_dieu_dong { get; set; }
        public string Phong_ban { get; set; }
        public string Ve_viec { get; set; }
        public string Nguoi_nhan { get; set; }
        public string Nguoi_van_chuyen { get; set; }
        public string Hop_dong_so { get; set; }
        public string Phuong_tien_VC { get; set; }
        public string Kho_xuat { get; set; }
        public string Nguon { get; set; }
        public string Kho_nhap { get; set; }
        public string Ngay_xuat_kho { get; set; }
        public string Ngay_nhap_kho { get; set; }
        public string Ten_nguoi_xuat_hang { get; set; }
        public string Ten_nguoi_nhan_hang { get; set; }
        public List<ImportInvoiceDetailModel> Details { get; set; }

        /// <summary>
        /// The constructor runs before any object-initializer assignments, so a caller that sets
        /// Details in an initializer replaces this empty list.
        /// </summary>
        public ImportInvoiceModel()
        {
            Details = new List<ImportInvoiceDetailModel>();
        }
    }
}
