/*
 * Maps an invoice line between InvoiceDetailModel and HHDVu in both directions with AutoMapper,
 * pairing fields one to one in a forward chain and a reverse chain. The tax rate is the one field
 * that is not paired directly: the forward chain folds Tax and TaxValue into TSuat, and the
 * reverse chain splits TSuat back into them. Both chains ignore every member they do not list, so
 * a new property copies only if it is added to each chain.
 */
using AutoMapper;
using Einvoince.Domain;
using Einvoince.Domain.API.Base;
using System;

namespace Einvoince.Service.Mapping
{
    public class HHDVuDetailMapping : MappingBase<InvoiceDetailModel, HHDVu>
    {
        /// <summary>
        /// The first expression maps InvoiceDetailModel to HHDVu and the second maps back, and any
        /// destination member left off either chain keeps its default value.
        /// </summary>
        protected override void Map(IMappingExpression<InvoiceDetailModel, HHDVu> mapping, IMappingExpression<HHDVu, InvoiceDetailModel> reserveMapping)
        {
            // In the forward chain, a Tax of -5 makes TSuat take TaxValue, and a null TaxValue
            // gives 0; any other Tax is cast to decimal, and a null Tax gives 0. In the reverse
            // chain, a TSuat of -2, -1, 0, 5, 8 or 10 returns as Tax with a null TaxValue, and any
            // other rate returns as Tax -5 plus TaxValue. For example, Tax -5 with TaxValue 3.5
            // becomes TSuat 3.5, which maps back to Tax -5 and TaxValue 3.5.
            mapping.ForMember(d => d.TChat, act => act.MapFrom(s => s.Type))
                .ForMember(d => d.MHHDVu, act => act.MapFrom(s => s.ProductCode))
                .ForMember(d => d.THHDVu, act => act.MapFrom(s => s.ProductName))
                .ForMember(d => d.DVTinh, act => act.MapFrom(s => s.Unit))
                .ForMember(d => d.SLuong, act => act.MapFrom(s => s.Number != null ? s.Number : null))
                .ForMember(d => d.DGia, act => act.MapFrom(s => s.Price != null ? s.Price : null))
                .ForMember(d => d.TLCKhau, act => act.MapFrom(s => s.DiscountRate))
                .ForMember(d => d.STCKhau, act => act.MapFrom(s => s.DiscountAmount))
                .ForMember(d => d.ThTien, act => act.MapFrom(s => s.TotalMoney))
                .ForMember(d => d.TSuat, act => act.MapFrom(s => s.Tax != -5 ? (decimal)(s.Tax ?? 0) : s.TaxValue ?? (decimal)0))
                .ForMember(d => d.SLo, act => act.MapFrom(s => s.BatchNo))
                .ForMember(d => d.HDung, act => act.MapFrom(s => s.ExpiryDate))
                .ForMember(d => d.TThue, act => act.MapFrom(s => s.AmountTax))
                .ForMember(d => d.ThTSThue, act => act.MapFrom(s => s.TotalMoneyAfterTax))
                .ForMember(d => d.SLTNhap, act => act.MapFrom(s => s.QuantityImport))
                .ForMember(d => d.SLTXuat, act => act.MapFrom(s => s.QuantityExport))
                .ForAllOtherMembers(act => act.Ignore());
            //Mapping another way
            reserveMapping.ForMember(d => d.Type, act => act.MapFrom(s => s.TChat))
                .ForMember(d => d.ProductCode, act => act.MapFrom(s => s.MHHDVu))
                .ForMember(d => d.ProductName, act => act.MapFrom(s => s.THHDVu))
                .ForMember(d => d.Unit, act => act.MapFrom(s => s.DVTinh))
                .ForMember(d => d.Number, act => act.MapFrom(s => s.SLuong))
                .ForMember(d => d.Price, act => act.MapFrom(s => s.DGia))
                .ForMember(d => d.DiscountRate, act => act.MapFrom(s => s.TLCKhau))
                .ForMember(d => d.DiscountAmount, act => act.MapFrom(s => s.STCKhau))
                .ForMember(d => d.TotalMoney, act => act.MapFrom(s => s.ThTien))
                .ForMember(d => d.Tax, act => act.MapFrom(s => s.TSuat == -2 || s.TSuat == -1 || s.TSuat == 0 || s.TSuat == 5 || s.TSuat == 8 || s.TSuat == 10 ? s.TSuat : -5))
                .ForMember(d => d.TaxValue, act => act.MapFrom(s => s.TSuat != -2 && s.TSuat != -1 && s.TSuat != 0 && s.TSuat != 5 && s.TSuat != 8 && s.TSuat != 10 ? s.TSuat : (decimal?)null))
                .ForMember(d => d.BatchNo, act => act.MapFrom(s => s.SLo))
                .ForMember(d => d.ExpiryDate, act => act.MapFrom(s => s.HDung))
                .ForMember(d => d.QuantityImport, act => act.MapFrom(s => s.SLTNhap))
                .ForMember(d => d.QuantityExport, act => act.MapFrom(s => s.SLTXuat))
                .ForMember(d => d.AmountTax, act => act.MapFrom(s => s.TThue))
                .ForMember(d => d.TotalMoneyAfterTax, act => act.MapFrom(s => s.ThTSThue))
                .ForAllOtherMembers(act => act.Ignore());
        }
    }
}
