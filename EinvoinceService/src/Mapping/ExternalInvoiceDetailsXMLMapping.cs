/*
 * Sets up two-way AutoMapper conversion between an external invoice line model and the HHDVu XML
 * line element, pairing each field with its counterpart. Going to XML, quantity and unit price
 * become invariant-culture strings with at most six decimals. Coming back, blank strings become
 * null and the tax rate string is turned into a number. Any member not listed is ignored in both
 * directions.
 */
using System;
using System.Globalization;
using AutoMapper;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.HDon;

namespace Einvoince.Service.Mapping
{
    public class ExternalInvoiceDetailsXMLMapping : MappingBase<ExternalInvoiceDetailModel, HHDVu>
    {
        protected override void Map(IMappingExpression<ExternalInvoiceDetailModel, HHDVu> mapping, IMappingExpression<HHDVu, ExternalInvoiceDetailModel> reserveMapping)
        {
            // The "0.######" format drops trailing zeros, so a quantity of 2.50 is written as
            // "2.5" and 3 as "3"; a missing value stays null.
            mapping.ForPath(d => d.MHHDVu, act => act.MapFrom(s => s.ProductCode))
                .ForPath(d => d.THHDVu, act => act.MapFrom(s => s.ProductName.Trim().Replace('\n', ' ')))
                .ForPath(d => d.TChat, act => act.MapFrom(s => s.Type))
                .ForPath(d => d.DVTinh, act => act.MapFrom(s => s.Unit))
                .ForPath(d => d.SLuong, act => act.MapFrom(s => s.Number != null ? s.Number.Value.ToString("0.######", CultureInfo.InvariantCulture) : null))
                .ForPath(d => d.DGia, act => act.MapFrom(s => s.Price != null ? s.Price.Value.ToString("0.######", CultureInfo.InvariantCulture) : null))
                .ForPath(d => d.STCKhau, act => act.MapFrom(s => s.Discount))
                .ForPath(d => d.ThTien, act => act.MapFrom(s => s.TotalMoney))
                .ForPath(d => d.TSuat, act => act.MapFrom(s => s.Tax))
                .ForAllOtherMembers(act => act.Ignore());

            // Whitespace-only values become null rather than being passed on. For tax, "KCT" maps
            // to -1, "KKKNT" to -2 and a bare "KHAC" to 0; otherwise '%', the "KHAC:" prefix and
            // spaces are removed, so "10%" gives 10 and "KHAC: 5.5" gives 5.5.
            reserveMapping
                .ForPath(e => e.ProductCode, act => act.MapFrom(s => s.MHHDVu))
                .ForPath(d => d.ProductName, act => act.MapFrom(s => s.THHDVu.Trim().Replace('\n', ' ')))
                .ForPath(d => d.Type, act => act.MapFrom(s => s.TChat))
                .ForPath(d => d.Unit, act => act.MapFrom(s => s.DVTinh))
                .ForPath(d => d.Number, act => act.MapFrom(s => s.SLuong == null || s.SLuong.Trim() == "" ? null : s.SLuong))
                .ForPath(d => d.Price, act => act.MapFrom(s => s.DGia == null || s.DGia.Trim() == "" ? null : s.DGia))
                .ForPath(d => d.Discount, act => act.MapFrom(s => s.STCKhau == null || s.STCKhau.Trim() == "" ? null : s.STCKhau))
                .ForPath(d => d.TotalMoney, act => act.MapFrom(s => s.ThTien == null || s.ThTien.Trim() == "" ? null : s.ThTien))
                .ForPath(d => d.Tax, opt => opt.MapFrom(s => string.IsNullOrEmpty(s.TSuat.Trim()) ? default(decimal?) : (s.TSuat == "KCT" ? -1m : (s.TSuat == "KKKNT" ? -2m : (s.TSuat == "KHAC" ? 0m : Convert.ToDecimal(s.TSuat.Trim('%').Replace("KHAC:", "").Replace(" ", ""), CultureInfo.InvariantCulture))))))
                .ForAllOtherMembers(act => act.Ignore());
        }
    }
}
