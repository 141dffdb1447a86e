/*
 * Maps invoice line items between the domain detail model and the HHDVu XML element in both
 * directions through two AutoMapper expressions. The forward map formats quantities and prices as
 * text. The reverse map turns blank strings into nulls and turns tax-rate codes into numbers. In
 * both maps, members not listed are ignored.
 */
using AutoMapper;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.HDon;
using System;

namespace Einvoince.Service.Mapping
{
    public class InputInvoiceDetailsXMLMapping : MappingBase<InputInvoiceDetailModel, HHDVu>
    {
        protected override void Map(IMappingExpression<InputInvoiceDetailModel, HHDVu> mapping, IMappingExpression<HHDVu, InputInvoiceDetailModel> reserveMapping)
        {
            mapping.ForPath(d => d.MHHDVu, act => act.MapFrom(s => s.ProductCode))
                .ForPath(d => d.THHDVu, act => act.MapFrom(s => (!string.IsNullOrEmpty(s.ProductName)) ? s.ProductName.Trim().Replace('\n', ' ') : s.ProductName))
                .ForPath(d => d.DVTinh, act => act.MapFrom(s => s.Unit))
                .ForPath(d => d.SLuong, act => act.MapFrom(s => s.Number != null ? s.Number.Value.ToString("0.######") : null))
                .ForPath(d => d.DGia, act => act.MapFrom(s => s.Price != null ? s.Price.Value.ToString("0.######") : null))
                .ForPath(d => d.STCKhau, act => act.MapFrom(s => s.Discount))
                .ForPath(d => d.ThTien, act => act.MapFrom(s => s.TotalMoney))
                .ForPath(d => d.TSuat, act => act.MapFrom(s => s.Tax))
                .ForAllOtherMembers(act => act.Ignore());


            reserveMapping.ForPath(e => e.ProductCode, act => act.MapFrom(s => s.MHHDVu))
                .ForPath(d => d.ProductName, act => act.MapFrom(s => (!String.IsNullOrEmpty(s.THHDVu))? s.THHDVu.Trim().Replace('\n', ' ') : s.THHDVu))
                .ForPath(d => d.Unit, act => act.MapFrom(s => s.DVTinh))
                .ForPath(d => d.Number, act => act.MapFrom(s => (s.SLuong == null || s.SLuong.Trim() == "")? null : s.SLuong))
                .ForPath(d => d.Price, act => act.MapFrom(s => (s.DGia == null || s.DGia.Trim() == "") ? null : s.DGia))
                .ForPath(d => d.Discount, act => act.MapFrom(s => (s.STCKhau == null || s.STCKhau.Trim() == "") ? null : s.STCKhau))
                .ForPath(d => d.TotalMoney, act => act.MapFrom(s => (s.ThTien == null || s.ThTien.Trim() == "") ? null : s.ThTien))
                .ForPath(d => d.Tax, act => act.MapFrom(s => (string.IsNullOrEmpty(s.TSuat) ? (decimal?)(-1) : (s.TSuat == "KCT" ? (decimal?)-1 : (s.TSuat== "KKKNT" ? (decimal?)-2 : (s.TSuat == "KHAC" ? (decimal?)0 : Convert.ToDecimal(s.TSuat.Trim('%').Replace("KHAC:", "").Replace(" ", ""))))))))
                .ForAllOtherMembers(act => act.Ignore());

        }
    }
}
