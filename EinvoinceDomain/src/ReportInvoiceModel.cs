/*
 * A flat, logic-free row that mixes invoice header values, a single line's product values
 * (ProductName, Price, Number) and paging counts in one object. Several figures appear both as
 * numbers and as str-prefixed text, and nothing here fills one form from the other.
 */
using System;

namespace Einvoince.Domain
{
    public class ReportInvoiceModel
    {
        public string MauSo { set; get; }
        public string KyHieu { set; get; }
        public int SoHoaDon { set; get; }
        public string NgayXuat { set; get; }
        public string TenCongTy { set; get; }
        public string TenKhachHang { set; get; }
        public string DiaChi { set; get; }
        public string MaSoThue { set; get; }
        public string TenSanPham { set; get; }
        public string HinhthucThanhtoan { set; get; }
        public string DonViTinh { set; get; }
        public double? SoLuong { set; get; }
        public decimal? Dongia { set; get; }
        public decimal? ThanhTien { set; get; }
        /// <summary>
        /// PhanTramThue is a nullable int and strPhanTramThue is its separate text field. Tax
        /// further down is a long and DetailTax a nullable int, so values with similar roles have
        /// different types.
        /// </summary>
        public int? PhanTramThue { set; get; }
        public string strPhanTramThue { set; get; }
        public decimal? TienThue { set; get; }
        public string strDongia { set; get; }
        public string strThanhTien { set; get; }
        public string strTienThue { set; get; }
        public string TKThue { set; get; }
        public decimal? TongTien { set; get; }
        public string MaNhanHoaDon { set; get; }
        public string TinhTrang { set; get; }
        public int? StatusHD { set; get; }
        public string strStatusHD { set; get; }
        /// <summary>
        /// A long, whereas NoticeissuedId below is an int, so assigning between them needs a cast.
        /// </summary>
        public long MaTBPH { set; get; }
        public long MaHD { set; get; }
        public bool GiamGia { set; get; }

        public int Status { get; set; }
        public string CreateByName { get; set; }

        public long Tax { set; get; }

        public long Id { get; set; }

        public int? InvoiceType { get; set; }
        public int? InvoiceTypeType { get; set; }
        public int? IsAdjusted { get; set; }
        public int? IsChange { get; set; }

        public long? IvoiceAdjustedId { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime DateofInvoice { get; set; }
        public string IvoiceCode { get; set; }
        public int InvoiceNumber { get; set; }
        public string CompanyTaxcode { get; set; }

        public string CompanyName { get; set; }
        public string ContractName { get; set; }
        public string CompanyAdd { get; set; }
        public decimal MoneyTax { get; set; }
        public decimal TotalMoney { get; set; }
        public int NoticeissuedId { get; set; }
        public string PaymentTerm { get; set; }
        public string AccBank { get; set; }



        public string ProductName { get; set; }
        public string Unit { get; set; }
        public decimal? Price { get; set; }
        public double? Number { get; set; }

        public string TemptCode { get; set; }
        public string Symbol { get; set; }


        public decimal? TaxValue { get; set; }
        public string PaymentTermName { get; set; }

        public bool CQT { set; get; }

        /// <summary>
        /// DetailTotalMoney and TotalMoneyNoTax are non-nullable decimals defaulting to 0, while
        /// ThanhTien and TongTien above are nullable.
        /// </summary>
        public decimal DetailTotalMoney { set; get; }

        public decimal TotalMoneyNoTax { set; get; }
        public int? DetailTax { set; get; }
        public string MoneyCode { get; set; }
        public decimal ExchangeRate { get; set; }

        public decimal InvoiceMoneyTax { get; set; }

        /// <summary>
        /// TotalResult and TotalPages belong to each instance, so a list of rows carries the same
        /// counts on every item; both default to 0 when unset.
        /// </summary>
        public int TotalResult { get; set; }
        public int TotalPages { get; set; }
    }
}
