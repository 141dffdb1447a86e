/*
 * Configures AutoMapper both ways between the flat invoice model InvoiceXKKVCBNModel and the
 * nested HDon document. The forward map writes the model's fields into HDon's TTChung, TToan and
 * NMua sections. The reverse map reads those sections back, plus NBan seller fields and the buyer
 * address NMua.DChi, which the forward map never writes. Both directions end with
 * ForAllOtherMembers ignore, so only the members listed here are copied.
 */
using AutoMapper;
using System;
using Einvoince.Domain.API;
using Einvoince.Domain;
using HDon = Einvoince.Domain.API.HDon;

namespace Einvoince.Service.Mapping
{
    /// <summary>
    /// Holds only the mapping rules; Map receives both expressions, and neither depends on the
    /// other's setup.
    /// </summary>
    public class HDonInvoiceXKKVCNBoMapping : MappingBase<InvoiceXKKVCBNModel, HDon>
    {
        /// <summary>
        /// mapping runs model to HDon, and reserveMapping runs HDon to model.
        /// </summary>
        protected override void Map(IMappingExpression<InvoiceXKKVCBNModel, HDon> mapping, IMappingExpression<HDon, InvoiceXKKVCBNModel> reserveMapping)
        {
            // ForPath is used because the targets are nested members of HDon. MSTCNhanh is set to
            // null when the branch tax code is null, empty or whitespace, so "  " becomes null.
            // TgTCThue takes TotalMoneyAfterDiscount when it is above zero and otherwise falls
            // back to TotalMoneyNoTax. For example, after-discount 0 and no-tax 1000 give 1000,
            // and a negative after-discount also falls back. A new HDon field stays unset unless
            // it is added here, because the last call ignores everything else.
            mapping.ForPath(o => o.TTChung.KHMSHDon, opt => opt.MapFrom(src => src.TemptCode))
                .ForPath(o => o.TTChung.KHHDon, opt => opt.MapFrom(src => src.Symbol))
                .ForPath(o => o.TTChung.SHDon, opt => opt.MapFrom(src => src.InvoiceNumber))
                .ForPath(o => o.TTChung.NLap, opt => opt.MapFrom(src => src.DateofInvoice))
                .ForPath(o => o.TTChung.DVTTe, opt => opt.MapFrom(src => src.MoneyCode))
                .ForPath(o => o.TTChung.TGia, opt => opt.MapFrom(src => src.ExchangeRate))
                .ForPath(o => o.TTChung.MBMat, opt => opt.MapFrom(invoice => invoice.GuideId))
                .ForPath(o => o.TTChung.XML, opt => opt.MapFrom(invoice => invoice.SignXmlFile))
                .ForPath(o => o.TTChung.MSTCNhanh, opt => opt.MapFrom(invoice => invoice.SellerBranchTaxcode != null && invoice.SellerBranchTaxcode.Trim() != "" ? invoice.SellerBranchTaxcode : null))
                .ForPath(o => o.TToan.TgTCThue, opt => opt.MapFrom(invoice => invoice.TotalMoneyAfterDiscount > 0 ? invoice.TotalMoneyAfterDiscount : invoice.TotalMoneyNoTax))
                .ForPath(o => o.TToan.TTCKTMai, opt => opt.MapFrom(invoice => invoice.Discount))
                .ForPath(o => o.TToan.TgTTTBSo, opt => opt.MapFrom(invoice => invoice.TotalMoney))
                .ForPath(o => o.TToan.TgTTTBChu, opt => opt.MapFrom(invoice => invoice.TextTotalMoney))
                .ForPath(o => o.NMua.Ten, opt => opt.MapFrom(invoice => invoice.CompanyName))
                .ForPath(o => o.NMua.MST, opt => opt.MapFrom(invoice => invoice.CompanyTaxcode))
                .ForPath(o => o.NMua.SDThoai, opt => opt.MapFrom(invoice => invoice.Phone))
                .ForPath(o => o.NMua.DCTDTu, opt => opt.MapFrom(invoice => invoice.Email))
                .ForPath(o => o.NMua.HVTNMHang, opt => opt.MapFrom(invoice => invoice.ContractName))
                .ForAllOtherMembers(act => act.Ignore());
            // This direction is not a mirror of the forward map. TotalMoneyNoTax receives
            // TgTCThue, which may hold the after-discount amount, so a round trip can change it.
            // TotalMoneyAfterDiscount and SignXmlFile are never written back. Seller name,
            // address, tax code and transport fields come only from NBan.
            reserveMapping.ForMember(o => o.TemptCode, opt => opt.MapFrom(s => s.TTChung.KHMSHDon))
                .ForMember(o => o.Symbol, opt => opt.MapFrom(s => s.TTChung.KHHDon))
                .ForMember(o => o.InvoiceNumber, opt => opt.MapFrom(s => s.TTChung.SHDon))
                .ForMember(o => o.DateofInvoice, opt => opt.MapFrom(s => s.TTChung.NLap))
                .ForMember(o => o.MoneyCode, opt => opt.MapFrom(s => s.TTChung.DVTTe))
                .ForMember(o => o.ExchangeRate, opt => opt.MapFrom(s => s.TTChung.TGia))
                .ForPath(o => o.GuideId, opt => opt.MapFrom(invoice => invoice.TTChung.MBMat))
                .ForMember(o => o.TotalMoneyNoTax, opt => opt.MapFrom(s => s.TToan.TgTCThue))
                .ForMember(o => o.Discount, opt => opt.MapFrom(s => s.TToan.TTCKTMai))
                .ForMember(o => o.TotalMoney, opt => opt.MapFrom(s => s.TToan.TgTTTBSo))
                .ForMember(o => o.TextTotalMoney, opt => opt.MapFrom(s => s.TToan.TgTTTBChu))
                .ForMember(o => o.CompanyName, opt => opt.MapFrom(s => s.NMua.Ten))
                .ForMember(o => o.CompanyTaxcode, opt => opt.MapFrom(s => s.NMua.MST))
                .ForMember(o => o.CompanyAdd, opt => opt.MapFrom(s => s.NMua.DChi))
                .ForMember(o => o.Phone, opt => opt.MapFrom(s => s.NMua.SDThoai))
                .ForMember(o => o.Email, opt => opt.MapFrom(s => s.NMua.DCTDTu))
                .ForMember(o => o.ContractName, opt => opt.MapFrom(s => s.NMua.HVTNMHang))
                .ForMember(o => o.SellerBranchTaxcode, opt => opt.MapFrom(s => s.TTChung.MSTCNhanh))
                .ForMember(o => o.SellerCompanyName, opt => opt.MapFrom(s => s.NBan.Ten))
                .ForMember(o => o.SellerCompanyAddress, opt => opt.MapFrom(s => s.NBan.DChi))
                .ForMember(o => o.SellerTaxCode, opt => opt.MapFrom(s => s.NBan.MST))
                .ForMember(o => o.ModesofTransport, opt => opt.MapFrom(s => s.NBan.PTVChuyen))
                .ForMember(o => o.ManeuverCommandNo, opt => opt.MapFrom(s => s.NBan.LDDNBo))
                .ForMember(o => o.TransporterName, opt => opt.MapFrom(s => s.NBan.TNVChuyen))
                .ForMember(o => o.ContractNo, opt => opt.MapFrom(s => s.NBan.HDSo))
                .ForAllOtherMembers(act => act.Ignore());
        }
    }
}
