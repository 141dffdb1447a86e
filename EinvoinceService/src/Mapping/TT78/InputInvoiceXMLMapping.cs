/*
 * Converts invoices in both directions between the flat InputInvoiceModel and the nested HDon XML
 * structure, using AutoMapper path mappings. The forward direction writes model fields into four
 * HDon groups: general data (TTChung), seller (NBan), buyer (NMua) and totals (TToan). Dates are
 * written as yyyy-MM-dd text. The reverse direction reads the same paths back, turns several empty
 * strings into null, and parses the invoice date with ParseDateFromHyphenatedString. Every member
 * not listed is ignored on both sides, so a new field needs its own ForPath entry in each
 * direction or it silently stays unset.
 */
using System;
using System.Web;
using AutoMapper;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.HDon;
using HDon = Einvoince.Domain.XML.TT78.HDon.HDon;

namespace Einvoince.Service.Mapping.TT78
{
    class InputInvoiceXMLMapping : MappingBase<InputInvoiceModel, HDon>
    {
        /// <summary>
        /// Receives the forward expression (model to HDon) and the reverse one (HDon to model,
        /// named reserveMapping) and configures both in a single call.
        /// </summary>
        protected override void Map(
            IMappingExpression<InputInvoiceModel, HDon> mapping,
            IMappingExpression<HDon, InputInvoiceModel> reserveMapping)
        {
            // NLap gets four-digit year, two-digit month and two-digit day joined by hyphens, the
            // exact shape ParseDateFromHyphenatedString reads back. TgTCThue takes
            // TotalMoneyAfterDiscount only when it is above zero and otherwise TotalMoneyNoTax. So
            // a discount total of 0 sends the no-tax total instead.
            mapping.ForPath(e => e.DLHDon.TTChung.NLap, act => act.MapFrom(invoice => string.Format("{0:yyyy-MM-dd}", invoice.DateofInvoice)))
                .ForPath(e => e.DLHDon.TTChung.KHMSHDon, act => act.MapFrom(invoice => invoice.TemptCode))
                .ForPath(e => e.DLHDon.TTChung.KHHDon, act => act.MapFrom(invoice => invoice.Symbol))
                .ForPath(e => e.DLHDon.TTChung.SHDon, act => act.MapFrom(invoice => invoice.InvoiceNumber))
                .ForPath(e => e.DLHDon.NDHDon.NBan.Ten, act => act.MapFrom(invoice => invoice.SellerCompanyName))
                .ForPath(e => e.DLHDon.NDHDon.NBan.MST, act => act.MapFrom(invoice => invoice.SellerTaxCode))
                .ForPath(e => e.DLHDon.NDHDon.NBan.DChi, act => act.MapFrom(invoice => invoice.SellerCompanyAddress))
                .ForPath(e => e.DLHDon.NDHDon.NBan.SDThoai, act => act.MapFrom(invoice => invoice.SellerCompanyPhone))
                .ForPath(e => e.DLHDon.NDHDon.NBan.STKNHang, act => act.MapFrom(invoice => invoice.SellerAccBank))
                .ForPath(e => e.DLHDon.NDHDon.NBan.TNHang, act => act.MapFrom(invoice => invoice.SellerBank))
                .ForPath(e => e.DLHDon.NDHDon.NMua.Ten, act => act.MapFrom(invoice => invoice.CompanyName))
                .ForPath(e => e.DLHDon.NDHDon.NMua.MST, act => act.MapFrom(invoice => invoice.CompanyTaxcode))
                .ForPath(e => e.DLHDon.NDHDon.NMua.DChi, act => act.MapFrom(invoice => invoice.CompanyAdd))
                .ForPath(e => e.DLHDon.NDHDon.NMua.HVTNMHang, act => act.MapFrom(invoice => invoice.BuyerContractName))
                .ForPath(e => e.DLHDon.NDHDon.NMua.STKNHang, act => act.MapFrom(invoice => invoice.BuyerAccBank))
                .ForPath(e => e.DLHDon.NDHDon.NMua.TNHang, act => act.MapFrom(invoice => invoice.BuyerBank))
                .ForPath(e => e.DLHDon.TTChung.HTTToan, act => act.MapFrom(invoice => invoice.PaymentTerm))
                .ForPath(e => e.DLHDon.TTChung.DVTTe, act => act.MapFrom(invoice => invoice.MoneyCode))
                .ForPath(e => e.DLHDon.TTChung.TGia, act => act.MapFrom(invoice => invoice.ExchangeRate))
                .ForPath(e => e.DLHDon.TTChung.SBKe, act => act.MapFrom(invoice => invoice.SBKe))
                .ForPath(e => e.DLHDon.TTChung.NBKe, act => act.MapFrom(invoice => invoice.NBKe.HasValue ? invoice.NBKe.Value.ToString("yyyy-MM-dd") : null))
                .ForPath(e => e.DLHDon.NDHDon.TToan.TgTThue, act => act.MapFrom(invoice => invoice.MoneyTax))
                .ForPath(e => e.DLHDon.NDHDon.TToan.TgTCThue, act => act.MapFrom(invoice => invoice.TotalMoneyAfterDiscount > 0 ? invoice.TotalMoneyAfterDiscount : invoice.TotalMoneyNoTax))
                .ForPath(e => e.DLHDon.NDHDon.TToan.TgTTTBSo, act => act.MapFrom(invoice => invoice.TotalMoney))
                .ForPath(e => e.DLHDon.NDHDon.TToan.TgTTTBChu, act => act.MapFrom(invoice => invoice.TextTotalMoney))
                .ForPath(e => e.DLHDon.NDHDon.TToan.TTCKTMai, act => act.MapFrom(invoice => invoice.TotalMoneyDiscount))
                .ForAllOtherMembers(act => act.Ignore());


            // TgTCThue is copied back into both TotalMoneyAfterDiscount and TotalMoneyNoTax,
            // because the forward direction folded those two into one element and the XML does not
            // say which one it held. TGia, TgTThue, TgTCThue, TgTTTBSo and TTCKTMai map an empty
            // element to null rather than an empty string. The text fields and NBKe are passed
            // through unchanged.
            reserveMapping.ForPath(e => e.DateofInvoice, act => act.MapFrom(invoice => ParseDateFromHyphenatedString(invoice.DLHDon.TTChung.NLap)))
                .ForPath(e => e.TemptCode, act => act.MapFrom(invoice => invoice.DLHDon.TTChung.KHMSHDon))
                .ForPath(e => e.Symbol, act => act.MapFrom(invoice => invoice.DLHDon.TTChung.KHHDon))
                .ForPath(e => e.InvoiceNumber, act => act.MapFrom(invoice => invoice.DLHDon.TTChung.SHDon))
                .ForPath(e => e.SellerCompanyName, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NBan.Ten))
                .ForPath(e => e.SellerTaxCode, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NBan.MST))
                .ForPath(e => e.SellerCompanyAddress, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NBan.DChi))
                .ForPath(e => e.SellerCompanyPhone, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NBan.SDThoai))
                .ForPath(e => e.SellerAccBank, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NBan.STKNHang))
                .ForPath(e => e.SellerBank, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NBan.TNHang))
                .ForPath(e => e.CompanyName, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NMua.Ten))
                .ForPath(e => e.CompanyTaxcode, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NMua.MST))
                .ForPath(e => e.CompanyAdd, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NMua.DChi))
                .ForPath(e => e.BuyerContractName, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NMua.HVTNMHang))
                .ForPath(e => e.BuyerAccBank, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NMua.STKNHang))
                .ForPath(e => e.BuyerBank, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NMua.TNHang))
                .ForPath(e => e.PaymentTerm, act => act.MapFrom(invoice => invoice.DLHDon.TTChung.HTTToan))
                .ForPath(e => e.MoneyCode, act => act.MapFrom(invoice => invoice.DLHDon.TTChung.DVTTe))
                .ForPath(e => e.ExchangeRate, act => act.MapFrom(invoice => invoice.DLHDon.TTChung.TGia != "" ? invoice.DLHDon.TTChung.TGia : null))
                .ForPath(e => e.SBKe, act => act.MapFrom(invoice => invoice.DLHDon.TTChung.SBKe))
                .ForPath(e => e.NBKe, act => act.MapFrom(invoice => invoice.DLHDon.TTChung.NBKe))
                .ForPath(e => e.MoneyTax, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.TToan.TgTThue != "" ? invoice.DLHDon.NDHDon.TToan.TgTThue : null))
                .ForPath(e => e.TotalMoneyAfterDiscount, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.TToan.TgTCThue != "" ? invoice.DLHDon.NDHDon.TToan.TgTCThue : null))
                .ForPath(e => e.TotalMoneyNoTax, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.TToan.TgTCThue != "" ? invoice.DLHDon.NDHDon.TToan.TgTCThue : null))
                .ForPath(e => e.TotalMoney, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.TToan.TgTTTBSo != "" ? invoice.DLHDon.NDHDon.TToan.TgTTTBSo : null))
                .ForPath(e => e.TextTotalMoney, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.TToan.TgTTTBChu))
                .ForPath(e => e.TotalMoneyDiscount, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.TToan.TTCKTMai != "" ? invoice.DLHDon.NDHDon.TToan.TTCKTMai : null))
                .ForAllOtherMembers(act => act.Ignore());
        }

        /// <summary>
        /// Returns a date from text that starts with year-month-day separated by hyphens, or null
        /// when that shape is not found. The input must not be null, because its Length is read
        /// first.
        /// </summary>
        public static DateTime? ParseDateFromHyphenatedString(string input)
        {
            string correctedInput = input;
            // Anything after the first ten characters is cut off, so a value such as
            // "yyyy-MM-ddTHH:mm:ss" keeps only its date part and the time is discarded.
            if (input.Length > 10)
            {
                correctedInput = input.Substring(0, 10);
            }

            // Text shorter than ten characters is split as it is. A string with one hyphen gives
            // two parts, and a string with three hyphens gives four; both fail the check below.
            string[] parts = correctedInput.Split('-');
            // All three parts must parse as integers. A part with a letter or a blank makes
            // TryParse fail, and the method returns null.
            if (parts.Length == 3 && int.TryParse(parts[0], out int year) && int.TryParse(parts[1], out int month) && int.TryParse(parts[2], out int day))
            {
                // The parts are only checked for being integers, not for range. A month of 13 or a
                // day past the month's end makes the DateTime constructor throw
                // ArgumentOutOfRangeException instead of returning null.
                return new DateTime(year, month, day);
            }
            // Reached when the split does not give exactly three parts or one of the parts is not
            // an integer.
            return null;
        }
    }
}
