/*
 * Sets up a two-way AutoMapper mapping between the flat ExternalInvoiceModel and the nested HDon
 * invoice XML type. The forward chain writes each model field into a path under DLHDon (the
 * TTChung, NBan, NMua and TToan sections) or into MCCQT, and the reverse chain reads those same
 * paths back. In both directions ForAllOtherMembers ignores every member not listed, so only the
 * named fields move and anything else keeps its default. A field added to either type must be
 * added to both chains to survive a round trip.
 */
using AutoMapper;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.HDon;
using HDon = Einvoince.Domain.XML.TT78.HDon.HDon;
using System;
using System.Globalization;

namespace Einvoince.Service.Mapping.TT78
{
    /// <summary>
    /// Supplies only the member rules; the configuration is built from the two expressions passed
    /// to Map.
    /// </summary>
    internal class ExternalInvoiceXMLMapping : MappingBase<ExternalInvoiceModel, HDon>
    {
        /// <summary>
        /// Both expressions must stay in step: a path set in one chain but not read in the other is
        /// lost when an invoice goes to XML and back.
        /// </summary>
        protected override void Map(IMappingExpression<ExternalInvoiceModel, HDon> mapping, IMappingExpression<HDon, ExternalInvoiceModel> reserveMapping)
        {
            // The invoice date is written as a bare yyyy-MM-dd string with no time part. The
            // pre-tax total prefers TotalMoneyAfterDiscount when it is above zero and otherwise
            // uses TotalMoneyNoTax. For example, after-discount 0 and no-tax 500 gives 500, while
            // after-discount 450 gives 450.
            mapping.ForPath(e => e.DLHDon.TTChung.NLap, act => act.MapFrom(invoice => string.Format("{0:yyyy-MM-dd}", invoice.DateofInvoice)))
                 .ForPath(e => e.DLHDon.TTChung.KHMSHDon, act => act.MapFrom(invoice => invoice.TemptCode))
                 .ForPath(e => e.DLHDon.TTChung.KHHDon, act => act.MapFrom(invoice => invoice.Symbol))
                 .ForPath(e => e.DLHDon.TTChung.SHDon, act => act.MapFrom(invoice => invoice.InvoiceNumber))
                 .ForPath(e => e.DLHDon.NDHDon.NBan.Ten, act => act.MapFrom(invoice => invoice.SellerCompanyName))
                 .ForPath(e => e.DLHDon.NDHDon.NBan.MST, act => act.MapFrom(invoice => invoice.SellerTaxCode))
                 .ForPath(e => e.DLHDon.NDHDon.NBan.DChi, act => act.MapFrom(invoice => invoice.SellerCompanyAddress))
                 .ForPath(e => e.DLHDon.NDHDon.NMua.HVTNMHang, act => act.MapFrom(invoice => invoice.ContractName))
                 .ForPath(e => e.DLHDon.NDHDon.NMua.Ten, act => act.MapFrom(invoice => invoice.CompanyName))
                 .ForPath(e => e.DLHDon.NDHDon.NMua.MST, act => act.MapFrom(invoice => invoice.CompanyTaxcode))
                 .ForPath(e => e.DLHDon.NDHDon.NMua.DChi, act => act.MapFrom(invoice => invoice.CompanyAdd))
                 .ForPath(e => e.DLHDon.TTChung.HTTToan, act => act.MapFrom(invoice => invoice.PaymentTerm))
                 .ForPath(e => e.DLHDon.TTChung.DVTTe, act => act.MapFrom(invoice => invoice.MoneyCode))
                 .ForPath(e => e.DLHDon.TTChung.TGia, act => act.MapFrom(invoice => invoice.ExchangeRate))
                 .ForPath(e => e.DLHDon.NDHDon.TToan.TgTThue, act => act.MapFrom(invoice => invoice.MoneyTax))
                 .ForPath(e => e.DLHDon.NDHDon.TToan.TgTCThue, act => act.MapFrom(invoice => invoice.TotalMoneyAfterDiscount > 0 ? invoice.TotalMoneyAfterDiscount : invoice.TotalMoneyNoTax))
                 .ForPath(e => e.DLHDon.NDHDon.TToan.TgTTTBSo, act => act.MapFrom(invoice => invoice.TotalMoney))
                 .ForPath(e => e.DLHDon.NDHDon.TToan.TgTTTBChu, act => act.MapFrom(invoice => invoice.TextTotalMoney))
                 .ForPath(e => e.DLHDon.NDHDon.TToan.TTCKTMai, act => act.MapFrom(invoice => invoice.TotalMoneyDiscount))
                 .ForPath(e => e.MCCQT, act => act.MapFrom(invoice => invoice.TaxID))
                 .ForAllOtherMembers(act => act.Ignore());

            // NLap must hold at least ten characters that begin with a yyyy-MM-dd date. Only those
            // first ten are parsed, so any trailing time part is dropped, and a shorter or
            // differently formatted value throws. Empty amount strings become null instead of
            // being passed on. TgTCThue fills both TotalMoneyAfterDiscount and TotalMoneyNoTax, so
            // after a round trip the two hold the same value. TextTotalMoney and the text fields
            // are copied as they stand, empty strings included.
            reserveMapping.ForPath(e => e.DateofInvoice, act => act.MapFrom(invoice => DateTime.ParseExact(invoice.DLHDon.TTChung.NLap.Substring(0, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture)))
                 .ForPath(e => e.TemptCode, act => act.MapFrom(invoice => invoice.DLHDon.TTChung.KHMSHDon))
                 .ForPath(e => e.Symbol, act => act.MapFrom(invoice => invoice.DLHDon.TTChung.KHHDon))
                 .ForPath(e => e.InvoiceNumber, act => act.MapFrom(invoice => invoice.DLHDon.TTChung.SHDon))
                 .ForPath(e => e.SellerCompanyName, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NBan.Ten))
                 .ForPath(e => e.SellerTaxCode, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NBan.MST))
                 .ForPath(e => e.SellerCompanyAddress, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NBan.DChi))
                 .ForPath(e => e.ContractName, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NMua.HVTNMHang))
                 .ForPath(e => e.CompanyName, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NMua.Ten))
                 .ForPath(e => e.CompanyTaxcode, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NMua.MST))
                 .ForPath(e => e.CompanyAdd, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.NMua.DChi))
                 .ForPath(e => e.PaymentTerm, act => act.MapFrom(invoice => invoice.DLHDon.TTChung.HTTToan))
                 .ForPath(e => e.MoneyCode, act => act.MapFrom(invoice => invoice.DLHDon.TTChung.DVTTe))
                 .ForPath(e => e.ExchangeRate, act => act.MapFrom(invoice => invoice.DLHDon.TTChung.TGia != "" ? invoice.DLHDon.TTChung.TGia : null))
                 .ForPath(e => e.MoneyTax, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.TToan.TgTThue != "" ? invoice.DLHDon.NDHDon.TToan.TgTThue : null))
                 .ForPath(e => e.TotalMoneyAfterDiscount, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.TToan.TgTCThue != "" ? invoice.DLHDon.NDHDon.TToan.TgTCThue : null))
                 .ForPath(e => e.TotalMoneyNoTax, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.TToan.TgTCThue != "" ? invoice.DLHDon.NDHDon.TToan.TgTCThue : null))
                 .ForPath(e => e.TotalMoney, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.TToan.TgTTTBSo != "" ? invoice.DLHDon.NDHDon.TToan.TgTTTBSo : null))
                 .ForPath(e => e.TextTotalMoney, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.TToan.TgTTTBChu))
                 .ForPath(e => e.TotalMoneyDiscount, act => act.MapFrom(invoice => invoice.DLHDon.NDHDon.TToan.TTCKTMai != "" ? invoice.DLHDon.NDHDon.TToan.TTCKTMai : null))
                 .ForPath(e => e.TaxID, act => act.MapFrom(invoice => invoice.MCCQT))
                 .ForAllOtherMembers(act => act.Ignore());
        }
    }
}
