/*
 * Holds one row of the sheet as settable properties with no logic; Ngay_cap is kept as a string,
 * so parsing it as a date is left to the code that reads the row.
 */
using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// One spreadsheet row of imported PIT withholding documents; the names are the
    /// sheet's column headings.
    /// </summary>
    public class PITImportModel
    {
        public int STT { get; set; }
        public string NguoiNopThue_Ten { get; set; }
        public string MST { get; set; }
        public string CMND_CCCD_HoChieu { get; set; }
        public string Ngay_cap { get; set; }
        public string Noi_cap { get; set; }
        public string Quoc_Tich { get; set; }
        public string DiaChi { get; set; }
        public string SoDienThoai { get; set; }
        /// <summary>
        /// CaNhanCuTru, the months, the year and the amounts are Nullable, so an empty cell can be
        /// null rather than 0, and sums over rows must skip or default the nulls.
        /// </summary>
        public Nullable<int> CaNhanCuTru { get; set; }
        public string Khoan_thu_nhap { get; set; }
        public Nullable<int> Tu_thang { get; set; }
        public Nullable<int> Den_thang { get; set; }
        public Nullable<int> Nam { get; set; }
        public Nullable<decimal> Tong_thu_nhap_chiu_thue { get; set; }
        public Nullable<decimal> Tong_thu_nhap_tinh_thue { get; set; }
        public Nullable<decimal> ThueTNCN_dakhautru { get; set; }
        public Nullable<decimal> ThuNhapConDuocNhan { get; set; }
        public Nullable<decimal> Baohiem_batbuoc { get; set; }
    }
}
