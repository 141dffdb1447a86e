/*
 * Configures the AutoMapper map that turns an InvoiceDetailModel line into an HHDVu element,
 * formatting numbers as strings and choosing between alternative source fields. Only the forward
 * direction is set up here; the reverse mapping is left as supplied.
 */
using AM = AutoMapper;

using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.HDon;
using System;

namespace Einvoince.Service.Mapping
{
	public class InvoiceDetailsXMLMapping : MappingBase<InvoiceDetailModel, HHDVu>
	{
		protected override void Map(AM.IMappingExpression<InvoiceDetailModel, HHDVu> mapping,
			AM.IMappingExpression<HHDVu, InvoiceDetailModel> reserveMapping)
		{
			mapping
				.ForMember(d => d.STT, act => act.Ignore())
				.ForMember(d => d.TChat, act => act.MapFrom(s => s.Type))
				.ForMember(d => d.MHHDVu, act => act.MapFrom(s => s.ProductCode))
				.ForMember(d => d.THHDVu, act => act.MapFrom(s => s.ProductName.Trim().Replace('\n', ' ')))
				.ForMember(d => d.DVTinh, act => act.MapFrom(s => s.Unit))
				.ForMember(d => d.SLuong, act => act.MapFrom(s => s.Number != null ? s.Number.Value.ToString("0.######") : null))
				.ForMember(d => d.DGia, act => act.MapFrom(s => s.Price != null ? s.Price.Value.ToString("0.######") : null))
				.ForMember(d => d.TLCKhau, act => act.MapFrom(s => s.DiscountRate))
				.ForMember(d => d.STCKhau, act => act.MapFrom(s => s.DiscountAmount.ToString("0.######")))
				.ForMember(d => d.ThTien, act => act.MapFrom(s => s.TotalMoneyAfterDiscount != null ? s.TotalMoneyAfterDiscount.Value.ToString("0.######") : s.TotalMoney.ToString("0.######")))
				.ForMember(d => d.TSuat, act => act.MapFrom(s => s.Tax == -5 ? s.TaxValue : (decimal?)s.Tax))
				.ForAllOtherMembers(act => act.Ignore());
		}
	}
}
