/*
 * Converts a parsed HDon invoice into the application's InvoiceModel through one static method on
 * the partial MainWindow class. The method declares an AutoMapper map inline: most targets read a
 * single path under DLHDon, and the rest are handed to rules held on the shared
 * MappingDelegateCache instance. Totals and the exchange rate pass through RevertMoney before
 * assignment, and the exchange rate is mapped only when TGia is present, so a missing rate leaves
 * the destination at its default. Tax turns the first listed rate string into a number: KKKNT
 * gives -2, KCT gives -1, 0%, 5%, 8% and 10% give their percentages, and any other string gives
 * -3.
 */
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
            // setup cost before mapping a single invoice.
            var InStateMapper = new MapperConfiguration(cfg =>
            {
                // Header fields come from TTChung, seller fields from NBan, buyer fields from NMua
                // and totals from TToan. Seller and buyer contact and bank details, the codes,
                // types and payment term come from the TTKhac lists through MappingDelegateCache.
                cfg.CreateMap<HDon, InvoiceModel>()
                        .ForMember(e => e.InvoiceType, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.THDon == "1"))
                        .ForMember(e => e.DateofInvoice, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.TDLap))
                        .ForMember(e => e.InvoiceNumber, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.SHDon))
                        .ForMember(e => e.Symbol, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.KHHDon))
                        .ForMember(e => e.TemptCode, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.KHMSHDon))
                        .ForMember(e => e.ExchangeRate, act => { act.PreCondition(HDon => HDon.DLHDon.TTChung.TGia != null); act.MapFrom(HDon => RevertMoney(HDon.DLHDon.TTChung.TGia)); })
                        .ForMember(e => e.MoneyCode, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.DVTTe))
                        .ForMember(e => e.Status, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.TChat))
                        .ForMember(e => e.IvoiceCode, MappingDelegateCache.Instance.MapInvoiceCode)
                        .ForMember(e => e.ConvertDate, MappingDelegateCache.Instance.MapConvertDate)
                        .ForMember(e => e.GuideId, MappingDelegateCache.Instance.MapGuideId)
                        .ForMember(e => e.GuideCode, MappingDelegateCache.Instance.MapGuideCode)
                        .ForMember(e => e.InvoiceType, MappingDelegateCache.Instance.MapInvoiceType)
                        .ForMember(e => e.InvoiceTypeType, MappingDelegateCache.Instance.MapInvoiceTypeType)
                        .ForMember(e => e.SellerTaxCode, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.MST))
                        .ForMember(e => e.SellerCompanyName, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.Ten))
                        .ForMember(e => e.SellerCompanyAddress, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.DChi))
                        .ForMember(e => e.SellerName, MappingDelegateCache.Instance.MapSellerName)
                        .ForMember(e => e.SellerFax, MappingDelegateCache.Instance.MapSellerFax) 
                        .ForMember(e => e.SellerPhoneNumber, MappingDelegateCache.Instance.MapSellerPhoneNumber)
                        .ForMember(e => e.SellerEmail, MappingDelegateCache.Instance.MapSellerEmail)
                        .ForMember(e => e.SellerWebsite, MappingDelegateCache.Instance.MapSellerWebsite)
                        .ForMember(e => e.SellerBank, MappingDelegateCache.Instance.MapSellerBank)
                        .ForMember(e => e.SellerAccBank, MappingDelegateCache.Instance.MapSellerAccountBank)
                        .ForMember(e => e.ManeuverCommandNo, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.LDDNBo))
                        .ForMember(e => e.PlaceofExport, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.DCKXHang))
                        .ForMember(e => e.TransporterName, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.TNVChuyen))
                        .ForMember(e => e.ContractNo, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.HDSo))
                        .ForMember(e => e.ModesofTransport, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.PTVChuyen))
                        .ForMember(e => e.CompanyName, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NMua.Ten))
                        .ForMember(e => e.CompanyTaxcode, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NMua.MST))
                        .ForMember(e => e.CompanyAdd, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NMua.DChi))
                        .ForMember(e => e.Email, MappingDelegateCache.Instance.MapBuyerEmail)
                        .ForMember(e => e.ContractName, MappingDelegateCache.Instance.MapBuyerContractName)
                        .ForMember(e => e.Phone, MappingDelegateCache.Instance.MapBuyerPhone)
                        .ForMember(e => e.Fax, MappingDelegateCache.Instance.MapBuyerFax)
                        .ForMember(e => e.AccBank, MappingDelegateCache.Instance.MapBuyerAccountBank)
                        .ForMember(e => e.Bank, MappingDelegateCache.Instance.MapBuyerBank)
                        .ForMember(e => e.Tax, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault().TSuat == "KKKNT" ? -2 : HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault().TSuat == "KCT" ? -1 : HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault().TSuat == "0%" ? 0 : HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault().TSuat == "5%" ? 5 : HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault().TSuat == "8%" ? 8 : HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault().TSuat == "10%" ? 10 :-3))
                        .ForMember(e => e.AmountNoTax, MappingDelegateCache.Instance.MapNonTaxableAmount)
                        .ForMember(e => e.AmountNo, MappingDelegateCache.Instance.MapNonTaxableTax)
                        .ForMember(e => e.AmountNoTax0, MappingDelegateCache.Instance.MapZeroRateAmount)
                        .ForMember(e => e.Amount0, MappingDelegateCache.Instance.MapZeroRateTax)
                        .ForMember(e => e.AmountNoTax5, MappingDelegateCache.Instance.MapFivePercentAmount)
                        .ForMember(e => e.AmountTax5, MappingDelegateCache.Instance.MapFivePercentTax)
                        .ForMember(e => e.AmountNoTax10, MappingDelegateCache.Instance.MapTenPercentAmount)
                        .ForMember(e => e.AmountTax10, MappingDelegateCache.Instance.MapTenPercentTax)
                        .ForMember(e => e.PaymentTerm, MappingDelegateCache.Instance.MapPaymentTerm)
                        .ForMember(e => e.TotalMoneyNoTax, act => act.MapFrom(HDon => RevertMoney(HDon.DLHDon.NDHDon.TToan.TgTCThue)))
                        .ForMember(e => e.MoneyTax, act => act.MapFrom(HDon => RevertMoney(HDon.DLHDon.NDHDon.TToan.TgTThue)))
                        .ForMember(e => e.TotalMoney, act => act.MapFrom(HDon => RevertMoney(HDon.DLHDon.NDHDon.TToan.TgTTTBSo)))
                        .ForMember(e => e.TextTotalMoney, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.TToan.TgTTTBChu));
            });
            // The configuration is turned into a mapper and used once to build a new InvoiceModel
            // from the single input. Destination members with no explicit ForMember rule are still
            // filled by AutoMapper's default name matching against HDon. Members that find no
            // matching source keep their default values, because the configuration is never
            // validated here.
            return InStateMapper.CreateMapper().Map<HDon, InvoiceModel>(InObj);
        }
    }
}
