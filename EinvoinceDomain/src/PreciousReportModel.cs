using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Row of the invoice usage report (BC26): opening stock (TonDau), used incl.
    /// deleted and cancelled (SuDungXoaHuy), deleted (Xoa), cancelled (Huy) and closing stock
    /// (TonCuoi) of one notice, each as from-number, to-number and count.
    /// </summary>
    public class PreciousReportModel
    {
        public int Id { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public string MauSo { get; set; }
        public string KyHieu { get; set; }
        public string TenLoaiHD { get; set; }
        public string InvoiceTemptType { get; set; }
        public int FromNumber { get; set; }
        public int ToNumber { get; set; }
        public int CurrentNumber { get; set; }
        public int NumberDelete { get; set; }
        public int Status { get; set; }
        public int TonDauTuSo { get; set; }
        public int TonDauDenSo { get; set; }
        public int TonDauTong { get; set; }
        public int SuDungXoaHuyTuSo { get; set; }
        public int SuDungXoaHuyDenSo { get; set; }
        public int SuDungXoaHuyTong { get; set; }
        public int SuDungTong { get; set; }
        public string XoaSo { get; set; }
        public int XoaTong { get; set; }
        public int HuyTong { get; set; }
        public string InvoiceFCancel { get; set; }
        public int InvoiceTCancel { get; set; }
        public int TonCuoiTuSo { get; set; }
        public int TonCuoiDenSo { get; set; }
        public int TonCuoiTong { get; set; }
    }
}
