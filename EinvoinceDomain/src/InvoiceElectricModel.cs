/*
 * Carries one invoice's readings and fees as plain settable properties with no logic, so nothing
 * here computes or checks the values against each other.
 */
using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Electricity/water readings and fees of one invoice (tblInvoiceElectric).
    /// </summary>
    public class InvoiceElectricModel
    {
        /// <summary>
        /// The long InvoiceId is the only link to the invoice; the row carries no key of its own.
        /// </summary>
        public long InvoiceId { get; set; }
        public decimal PhiBaoVeMoitruong { get; set; }
        public decimal PhiDichVuMoiTruongRung { get; set; }
        public decimal ThueTaiNguyenNuoc { get; set; }
        /// <summary>
        /// The SinhHoat, HanhChanh and DichVu groups repeat the same five columns: DauKy, CuoiKy
        /// and TieuThu are double, while DonGia and ThanhTien are decimal.
        /// </summary>
        public double DauKySinhHoat { get; set; }
        public double CuoiKySinhHoat { get; set; }
        public double TieuThuSinhHoat { get; set; }
        public decimal DonGiaSinhHoat { get; set; }
        public decimal ThanhTienSinhHoat { get; set; }
        public double DauKyHanhChanh { get; set; }
        public double CuoiKyHanhChanh { get; set; }
        public double TieuThuHanhChanh { get; set; }
        public decimal DonGiaHanhChanh { get; set; }
        public decimal ThanhTienHanhChanh { get; set; }
        public double DauKyDichVu { get; set; }
        public double CuoiKyDichVu { get; set; }
        public double TieuThuDichVu { get; set; }
        public decimal DonGiaDichVu { get; set; }
        public decimal ThanhTienDichVu { get; set; }
    }
}
