using System;

namespace Einvoince.Domain.API.Base
{
    /// <summary>
    /// One invoice line in the shape of the Web API. TSuat is the tax rate in percent, with the
    /// same codes as API.TToan.TSuat; any other value is an individual rate.
    /// </summary>
    public class HHDVu
    {
        public int? TChat { get; set; }
        public string MHHDVu { get; set; }
        public string THHDVu { get; set; }
        public string DVTinh { get; set; }
        public double? SLuong { get; set; }
        public decimal? DGia { get; set; }
        public int TLCKhau { get; set; }
        public decimal STCKhau { get; set; }
        public decimal ThTien { get; set; }
        public decimal TSuat { get; set; }
        public string SLo { get; set; }
        public DateTime? HDung { get; set; }
        public decimal? TThue { get; set; }
        public decimal? ThTSThue { get; set; }
        public double? SLTNhap { get; set; }
        public double? SLTXuat { get; set; }
    }
}
