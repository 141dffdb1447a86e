/*
 * Holds one detail row of imported data. String fields keep whatever text was read, while the
 * decimal, int and double fields default to 0.
 */
namespace Einvoince.Domain
{
    public class ImportInvoiceDetailModel
    {
        public int Tinh_chat { get; set; }
        public string Ten_san_pham { get; set; }
        public string Ma_san_pham { get; set; }
        public string Don_vi_tinh { get; set; }
        /// <summary>
        /// These amounts stay as text, so no number format is checked here; an empty or non-numeric
        /// value is stored as given.
        /// </summary>
        public string So_luong { get; set; }
        public string Don_gia { get; set; }
        public string Thanh_tien { get; set; }
        public string VAT { get; set; }
        public decimal Tien_thue { get; set; }
        public decimal Tong_Tien_Sau_Thue { get; set; }
        public string So_lo { get; set; }
        public string Ma_hang { get; set; }
        public string Han_dung { get; set; }
        public string Ty_le_CK { get; set; }
        public string Tien_chiet_khau { get; set; }
        public string Ma_so { get; set; }
        public string Thuc_xuat { get; set; }
        public string Thuc_nhap { get; set; }
        public decimal Phi_bao_ve_moi_truong { get; set; }
        public decimal Phi_dich_vu_moi_truong_rung { get; set; }
        public decimal Thue_tai_nguyen_nuoc { get; set; }

        public int Chi_so_dong_ho { get; set; }
        /// <summary>
        /// The three double values are independent, and the class derives none of them from the
        /// others.
        /// </summary>
        public double Dau_ky { get; set; }
        public double Cuoi_ky { get; set; }
        public double Tieu_thu { get; set; }
    }
}
