/*
 * Holds extra values attached to one tblIvoice through its virtual tblIvoice navigation. There are
 * three decimal charges first, then three groups of five fields sharing the suffixes SinhHoat,
 * HanhChanh and DichVu. Nothing is computed here.
 */
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class tblInvoiceElectric
    {
        #region Properties
        /// <summary>
        /// The class has no Id property; InvoiceId, a long like tblIvoice.Id, is its only
        /// identifier field.
        /// </summary>
        public long InvoiceId { get; set; }
        public decimal PhiBaoVeMoitruong { get; set; }
        public decimal PhiDichVuMoiTruongRung { get; set; }
        public decimal ThueTaiNguyenNuoc { get; set; }
        /// <summary>
        /// Each group stores its first three fields as double and its last two as decimal. C# has
        /// no implicit conversion between double and decimal, so arithmetic mixing them needs an
        /// explicit cast.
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
                #endregion
                #region Sửa add To list
        public virtual tblIvoice tblIvoice { get; set; }
        #endregion
    }
}
