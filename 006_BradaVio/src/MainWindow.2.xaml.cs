using System.Linq;
using System.Windows;
using AutoMapper;
using Einvoince.Domain;
using Einvoince.Domain.KH;
using HDon = Einvoince.Domain.KH.HDon;

namespace BradaVio
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Mapping between 2 entities
        /// </summary>
        public static InvoiceModel Map19toinvoice(HDon InObj)
        {
            // A new mapper configuration is built on every call, so each conversion pays the full
            // setup cost before mapping a single invoice. Members marked Ignore are never read
            // from the source and keep whatever InvoiceModel gives them by default.
            var InStateMapper = new MapperConfiguration(cfg =>
            {
                // Header fields come from TTChung, seller fields from NBan, buyer fields from NMua
                // and totals from TToan. Seller contact and bank details, buyer contact details
                // and the per-rate amount breakdown have no source here and stay blank.
                cfg.CreateMap<HDon, InvoiceModel>()
                        .ForMember(e => e.InvoiceType, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.THDon == "1"))
                        .ForMember(e => e.DateofInvoice, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.TDLap))
                        .ForMember(e => e.InvoiceNumber, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.SHDon))
                        .ForMember(e => e.Symbol, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.KHHDon))
                        .ForMember(e => e.TemptCode, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.KHMSHDon))
                        .ForMember(e => e.ExchangeRate, act => act.MapFrom(HDon => RevertMoney(HDon.DLHDon.TTChung.TGia)))
                        .ForMember(e => e.MoneyCode, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.DVTTe))
                        .ForMember(e => e.Status, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.TChat))
                        .ForMember(e => e.IvoiceCode, act => act.Ignore())
                        .ForMember(e => e.ConvertDate, act => act.Ignore())
                        .ForMember(e => e.GuideId, act => act.Ignore())
                        .ForMember(e => e.GuideCode, act => act.Ignore())
                        .ForMember(e => e.InvoiceType, act => act.Ignore())
                        .ForMember(e => e.InvoiceTypeType, act => act.Ignore())
                        .ForMember(e => e.SellerTaxCode, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.MST))
                        .ForMember(e => e.SellerCompanyName, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.Ten))
                        .ForMember(e => e.SellerCompanyAddress, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.DChi))
                        .ForMember(e => e.SellerName, act => act.Ignore())
                        .ForMember(e => e.SellerFax, act => act.Ignore()) 
                        .ForMember(e => e.SellerPhoneNumber, act => act.Ignore())
                        .ForMember(e => e.SellerEmail, act => act.Ignore())
                        .ForMember(e => e.SellerWebsite, act => act.Ignore())
                        .ForMember(e => e.SellerBank, act => act.Ignore())
                        .ForMember(e => e.SellerAccBank, act => act.Ignore())
                        .ForMember(e => e.ManeuverCommandNo, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.LDDNBo))
                        .ForMember(e => e.PlaceofExport, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.DCKXHang))
                        .ForMember(e => e.TransporterName, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.TNVChuyen))
                        .ForMember(e => e.ContractNo, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.HDSo))
                        .ForMember(e => e.ModesofTransport, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.PTVChuyen))
                        .ForMember(e => e.CompanyName, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NMua.Ten))
                        .ForMember(e => e.CompanyTaxcode, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NMua.MST))
                        .ForMember(e => e.CompanyAdd, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NMua.DChi))
                        .ForMember(e => e.Email, act => act.Ignore())
                        .ForMember(e => e.ContractName, act => act.Ignore())
                        .ForMember(e => e.Phone, act => act.Ignore())
                        .ForMember(e => e.Fax, act => act.Ignore())
                        .ForMember(e => e.AccBank, act => act.Ignore())
                        .ForMember(e => e.Bank, act => act.Ignore())
                        .ForMember(e => e.Tax, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault().TSuat == "KKKNT" ? -2 : HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault().TSuat == "KCT" ? -1 : HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault().TSuat == "0%" ? 0 : HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault().TSuat == "5%" ? 5 : HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault().TSuat == "8%" ? 8 : HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault().TSuat == "10%" ? 10 :-3))
                        .ForMember(e => e.AmountNoTax, act => act.Ignore())
                        .ForMember(e => e.AmountNo, act => act.Ignore())
                        .ForMember(e => e.AmountNoTax0, act => act.Ignore())
                        .ForMember(e => e.Amount0, act => act.Ignore())
                        .ForMember(e => e.AmountNoTax5, act => act.Ignore())
                        .ForMember(e => e.AmountTax5, act => act.Ignore())
                        .ForMember(e => e.AmountNoTax10, act => act.Ignore())
                        .ForMember(e => e.AmountTax10, act => act.Ignore())
                        .ForMember(e => e.PaymentTerm, act => act.Ignore())
                        .ForMember(e => e.TotalMoneyNoTax, act => act.MapFrom(HDon => RevertMoney(HDon.DLHDon.NDHDon.TToan.TgTCThue)))
                        .ForMember(e => e.MoneyTax, act => act.MapFrom(HDon => RevertMoney(HDon.DLHDon.NDHDon.TToan.TgTThue)))
                        .ForMember(e => e.TotalMoney, act => act.MapFrom(HDon => RevertMoney(HDon.DLHDon.NDHDon.TToan.TgTTTBSo)))
                        .ForMember(e => e.TextTotalMoney, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.TToan.TgTTTBChu));
            });
            // Map creates a new InvoiceModel from InObj through this configuration and fills only
            // the members that have a MapFrom rule.
            var InmapObj = InStateMapper.CreateMapper().Map<HDon, InvoiceModel>(InObj);
            return InmapObj;
        }
    }
}
