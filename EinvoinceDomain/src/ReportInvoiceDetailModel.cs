using System;
using System.Collections.Generic;

namespace Einvoince.Domain
{
    /// <summary>
    /// Row of the invoice detail report, named in Vietnamese after the report's
    /// columns; each value is the invoice column of the same meaning.
    /// </summary>
    public class ReportInvoiceDetailModel
    {
        public long Id { get; set; }
        public int SoHoaDon { get; set; }
        public DateTime NgayHoaDon { get; set; }
        public int MaNguoiTao { get; set; }
        public string HinhThucThanhToan { get; set; }
        public string CongTy { get; set; }
        public string DiaChiCongTy { get; set; }
        public string MaSoThueCongTy { get; set; }
        public string TenKhachHang { get; set; }
        public int MaTBPH { get; set; }
        public int TrangThai { get; set; }
        public Nullable<int> ThayThe { get; set; }
        public decimal GiamGia { get; set; }
        public decimal TongTienSauThue { get; set; }
        public decimal TongTienTruocThue { get; set; }
        public int Thue { get; set; }
        public decimal TongTienThue { get; set; }
        public decimal PhiKhac { get; set; }
        public decimal ThueKhac { get; set; }
        public string LyDoXoa { get; set; }
        public decimal PhiDichVu { get; set; }
        public decimal ThueDichVu { get; set; }
        public List<InvoiceDetailModel> Products { get; set; }
        public string KyHieu { get; set; }
        public string MauSo { get; set; }
        public string LoaiHoaDon { get; set; }
        public string NguoiTao { get; set; }
        public decimal PhuThu { get; set; }
        public decimal ThuePhuThu { get; set; }
        public decimal TongPhuThuVaDichVu { get; set; }
        public decimal TongThuePhuThuVaDichVu { get; set; }
        public decimal TongCacKhoangTruocThue { get; set; }
        public decimal TongCacKhoangThue { get; set; }
    }
}
