/*
 * Builds the AutoMapper map that turns a tblIvoice row into an HDon object. Most HDon members are
 * text, so codes, dates and amounts are formatted into strings during the mapping. Every HDon
 * member not listed here is ignored, and the reverse map is left unconfigured.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain.PT;
using System.Transactions;

namespace Einvoince.Service.Mapping
{
    public class ReportTaxEvviVoMapping : MappingBase<tblIvoice, HDon>
    {
        protected override void Map(IMappingExpression<tblIvoice, HDon> mapping, IMappingExpression<HDon, tblIvoice> reserveMapping)
        {
            mapping.ForMember(e => e.MHDon, act => act.MapFrom(i => i.Id))
                .ForMember(e => e.MTCHDon, act => act.MapFrom(i => i.IvoiceCode))
                .ForMember(e => e.LHDon, act => act.MapFrom(i => i.InvoiceType == 1 ? "01GTKT" :
                    i.InvoiceType == 2 ? "02GTTT" : i.InvoiceType == 4 ? "03XKNB" : string.Empty))
                .ForMember(e => e.THDon, act => act.MapFrom(i => i.InvoiceType == 1 ? "Hóa đơn giá trị gia tăng" :
                    i.InvoiceType == 2 ? "Hóa đơn bán hàng" : i.InvoiceType == 4 ? "Phiếu xuất kho kiêm vận chuyển nội bộ" : string.Empty))
                .ForMember(e => e.KHMSHDon, act => act.MapFrom(i => i.TemptCode))
                .ForMember(e => e.KHHDon, act => act.MapFrom(i => i.Symbol))
                .ForMember(e => e.SHDon, act => act.MapFrom(i => i.InvoiceNumber.ToString().PadLeft(7, '0')))
                .ForMember(e => e.TTHDon, act => act.MapFrom(i => i.Status == 5 ? 1 : i.Status == 3 ? 3 : i.Status == 6 ? 2 : i.Status == 7 ? 4 : 0))
                .ForMember(e => e.TDLap, act => act.MapFrom(i => string.Format("{0:dd/MM/yyyy}", i.DateofInvoice)))
                .ForMember(e => e.TTICDoi, act => act.MapFrom(i => i.IsConvert == 1 && i.ConvertDate != null ? true : false))
                .ForMember(e => e.TDICDoi, act => act.MapFrom(i => i.IsConvert == 1 && i.ConvertDate != null ? string.Format("{0:dd/MM/yyyy}", i.ConvertDate) : null))
                .ForMember(e => e.DVTTe, act => act.MapFrom(i => i.MoneyCode))
                .ForMember(e => e.TGia, act => act.MapFrom(i => i.MoneyCode == "VND" ? "1" : string.Format("{0:0.00}", i.ExchangeRate)))
                .ForMember(e => e.TNBan, act => act.MapFrom(i => i.SellerCompanyName))
                .ForMember(e => e.MSTNBan, act => act.MapFrom(i => i.SellerTaxCode))
                .ForMember(e => e.DCNBan, act => act.MapFrom(i => i.SellerCompanyAddress))
                .ForMember(e => e.TNMua, act => act.MapFrom(i => i.CompanyName))
                .ForMember(e => e.MSTNMua, act => act.MapFrom(i => i.CompanyTaxcode))
                .ForMember(e => e.DCNMua, act => act.MapFrom(i => i.CompanyAdd))
                .ForMember(e => e.MSTNCCap, act => act.MapFrom(i => "0309612872"))
                .ForMember(e => e.MCQThue, act => act.MapFrom(i => i.SellerTaxCode == "2601031408" ? "21701" : i.SellerTaxCode == "2601033331" ? "21709" :
                i.SellerTaxCode == "2601040152" ? "21711" : i.SellerTaxCode == "2600734422" ? "21705" : i.SellerTaxCode == "2600115373" ? "21703" : ""))
                .ForMember(e => e.TgTHang, act => act.MapFrom(i => string.Format("{0:0.0000}", i.TotalMoneyNoTax)))
                .ForMember(e => e.TgTThue, act => act.MapFrom(i => string.Format("{0:0.0000}", i.MoneyTax)))
                .ForMember(e => e.TgTTTBSo, act => act.MapFrom(i => string.Format("{0:0.0000}", i.TotalMoney)))
                .ForMember(e => e.TgTTTBSo, act => act.MapFrom(i => string.Format("{0:0.0000}", i.TotalMoney)))
                .ForMember(e => e.CTCHDon, act => act.MapFrom(i => "http://lookup.invoiceportal.example/"))
                .ForAllOtherMembers(e => e.Ignore());
        }
    }
}
