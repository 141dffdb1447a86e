using System;
using System.Linq.Expressions;
using System.Reflection;

using AutoMapper;

using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.TKhai400;


namespace Einvoince.Service.Mapping
{
    /// <summary>
    /// Configures the mapping from a Declaration400DetailModel to a DLieu by overriding the Map
    /// hook of MappingBase, giving each destination member an explicit source or conversion.
    /// </summary>
    public class Declartion400DetailsXMLMapping : MappingBase<Declaration400DetailModel, DLieu>
    {
      /// <summary>
      /// STT is ignored, and ForAllOtherMembers ignores every DLieu member not listed, so members
      /// left out of this chain keep their default values rather than being filled by name
      /// matching.
      /// </summary>
      protected override void Map(IMappingExpression<Declaration400DetailModel, DLieu> mapping, IMappingExpression<DLieu, Domain.Declaration400DetailModel> reserveMapping)
      {
       var sourceProperties = typeof(Declaration400Model).GetProperties(BindingFlags.Public | BindingFlags.Instance);
       var targetProperties = typeof(BTHDLieu).GetProperties(BindingFlags.Public | BindingFlags.Instance);

       // Money amounts use the format "0.######", which keeps up to six decimals and drops
       // trailing zeros (1500.50 becomes "1500.5"), and a null amount stays null; a null
       // ExchangeRate becomes "" instead. TSuat tests -1 and -2 before the general Tax > -1 case:
       // Tax 10 gives "10%", -1 gives "KCT", -5 with TaxValue 8 gives "KHAC:8%", and any other
       // negative value gives "". TThai recodes status: 2, 8 and 9 become 0, 5 becomes 1, 3
       // becomes 2, 6 becomes 3, 10 becomes 4, and anything else becomes 0.
       mapping
       .ForPath(d => d.STT, (act) => act.Ignore())
       .ForPath(d => d.KHMSHDon, (act) => act.MapFrom(s => s.TemptCode))
       .ForPath(d => d.KHHDon, (act) => act.MapFrom(s => s.Symbol))
       .ForPath(d => d.SHDon, (act) => act.MapFrom(s => s.InvoiceNumber))
       .ForPath(d => d.NLap, (act) => act.MapFrom(s => String.Format("{0:yyyy-MM-dd}", s.InvoiceDate)))
       .ForPath(d => d.TNMua, (act) => act.MapFrom(s => s.BuyerCompanyName))
       .ForPath(d => d.MSTNMua, (act) => act.MapFrom(s => s.BuyerTaxcode))
       .ForPath(d => d.MHHDVu, (act) => act.MapFrom(s => s.ProductCode))
       .ForPath(d => d.THHDVu, (act) => act.MapFrom(s => s.ProductName))
       .ForPath(d => d.DVTinh, (act) => act.MapFrom(s => s.Unit))
       .ForPath(d => d.SLuong, (act) => act.MapFrom(s => s.Number))
       .ForPath(d => d.TTCThue, (act) => act.MapFrom(s => s.TotalMoneyNoTax != null ? s.TotalMoneyNoTax.Value.ToString("0.######") : null))
       .ForPath(d => d.TSuat, (act) => act.MapFrom(s =>
         s.Tax == -1 ? "KCT" : s.Tax == -2 ? "KKKNT" :
         s.Tax > -1 ? String.Format("{0}%",s.Tax):
         (s.Tax==-5 ? String.Format("KHAC:{0}%", s.TaxValue):"")
        ))

       .ForPath(d => d.TgTThue, (act) => act.MapFrom(s => s.AmountTax != null ? s.AmountTax.Value.ToString("0.######") : null))
       .ForPath(d => d.TgTTToan, (act) => act.MapFrom(s => s.TotalMoney != null ? s.TotalMoney.Value.ToString("0.######") : null))
       .ForPath(d => d.TGia, (act) => act.MapFrom(s => s.ExchangeRate == null ? "" : s.ExchangeRate.Value.ToString("0.##")))
       .ForPath(d => d.TThai, (act) => act.MapFrom(s => (s.TThai == 2 || s.TThai == 8 || s.TThai == 9) ? 0 : s.TThai == 3 ? 2 : s.TThai == 6 ? 3 : s.TThai == 10 ? 4 : s.TThai == 5 ? 1 : 0))
       .ForPath(d => d.LHDCLQuan, (act) => act.MapFrom(s => s.LHDCLQuan))
       .ForPath(d => d.KHMSHDCLQuan, (act) => act.MapFrom(s => s.KHMSHDCLQuan))
       .ForPath(d => d.KHHDCLQuan, (act) => act.MapFrom(s => s.KHHDCLQuan))
       .ForPath(d => d.SHDCLQuan, (act) => act.MapFrom(s => s.SHDCLQuan))
       .ForPath(d => d.LKDLDChinh, (act) => act.MapFrom(s => s.LKDLDChinh))
       .ForPath(d => d.KDLDChinh, (act) => act.MapFrom(s => s.KDLDChinh))
       .ForPath(d => d.STBao, (act) => act.MapFrom(s => s.STBao))
       .ForPath(d => d.NTBao, (act) => act.MapFrom(s => s.NTBao))
       .ForPath(d => d.GChu, (act) => act.MapFrom(s => s.GChu))
       .ForAllOtherMembers(act => act.Ignore());
      }
    }
}
