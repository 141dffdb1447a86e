/*
 * Builds the AutoMapper configuration that turns an InvoiceModel into the HDon XML tree: the
 * common header (TTChung), the totals (TToan), the seller (NBan) and the buyer (NMua). MappingBase
 * supplies the forward and reverse expressions through the Map override, and only the forward one
 * is configured here. Some values come from app settings read at map time. Invoice type codes
 * choose between alternative source fields or blank a field out. The final ForAllOtherMembers
 * ignores destination members that have no rule here.
 */
using System.Configuration;
using AutoMapper;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.HDon;
using HDon = Einvoince.Domain.XML.TT78.HDon.HDon;
using Newtonsoft.Json;

namespace Einvoince.Service.Mapping
{
    public class InvoiceXMLMapping : MappingBase<InvoiceModel, HDon>
    {
        /// <summary>
        /// Only mapping gets rules; reserveMapping is left untouched.
        /// </summary>
        protected override void Map(IMappingExpression<InvoiceModel, HDon> mapping, IMappingExpression<HDon, InvoiceModel> reserveMapping)
        {
            mapping.ForPath(d => d.DLHDon.TTChung.PBan, act =>
            {
                // CMTMTTien == 1 takes priority over the invoice type. Types 4 and 6 both use
                // XMLVersionPXK, and every other case uses XMLVersion. A missing key yields null.
                act.MapFrom(s => s.CMTMTTien==1? ConfigurationSettings.AppSettings["XMLVersionMTT"] : (s.InvoiceType == 4? ConfigurationSettings.AppSettings["XMLVersionPXK"] : (s.InvoiceType == 6 ? ConfigurationSettings.AppSettings["XMLVersionPXK"] : ConfigurationSettings.AppSettings["XMLVersion"])));
            })
             .ForPath(e => e.DLHDon.TTChung.THDon, act =>
             {
                 // The type 2 checks with InvoiceTypeType 2 and 3 must come before the plain type
                 // 2 check, or that check would catch them first. Any type not listed falls
                 // through to the last title.
                 act.MapFrom((invoice) => invoice.InvoiceType == 1 ? "Hóa đơn điện tử giá trị gia tăng" : (invoice.InvoiceType == 2 && invoice.InvoiceTypeType == 2? "Hóa đơn điện tử bán tài sản công": (invoice.InvoiceType == 2 && invoice.InvoiceTypeType == 3? "Hóa đơn điện tử bán hàng dự trữ quốc gia": (invoice.InvoiceType == 2 ? "Hóa đơn điện tử bán hàng" : (invoice.InvoiceType == 4 ? "Phiếu xuất kho kiêm vận chuyển nội bộ điện tử" : (invoice.InvoiceType == 6 ? "Phiếu xuất kho hàng gửi bán đại lý" : "Hóa đơn điện tử khác"))))));
             })
            .ForPath(e => e.DLHDon.TTChung.KHMSHDon, act =>
            {
                act.MapFrom((invoice) =>invoice.TemptCode);
            })
            .ForPath(e => e.DLHDon.TTChung.KHHDon, act =>
            {
                act.MapFrom((invoice) => invoice.Symbol);
            })
            .ForPath(e => e.DLHDon.TTChung.SHDon, act =>
            {
                act.MapFrom((invoice) => invoice.InvoiceNumber);
            })
            .ForPath(e => e.DLHDon.TTChung.NLap, act =>
            {
                // The date is written as yyyy-MM-dd, with no time part.
                act.MapFrom((invoice) => $"{invoice.DateofInvoice:yyyy-MM-dd}");
            })
            .ForPath(e => e.DLHDon.TTChung.DVTTe, act =>
            {
                act.MapFrom((invoice) => invoice.MoneyCode);
            })
            .ForPath(e => e.DLHDon.TTChung.TGia, act =>
            {
                // Keeps at most two decimals, rounding the rest: 23450.456 becomes "23450.46" and
                // 1 becomes "1".
                act.MapFrom((invoice) => invoice.ExchangeRate.ToString("0.##"));
            })
            .ForPath(e => e.DLHDon.TTChung.HTTToan, act =>
            {
                // An empty or null PaymentTerm gives the fixed text. Otherwise the value comes
                // from PaymentTermXMLName, not from PaymentTerm itself.
                act.MapFrom((invoice) => string.IsNullOrEmpty(invoice.PaymentTerm) ? "Khác" : invoice.PaymentTermXMLName);
            })
             .ForPath(e => e.DLHDon.TTChung.MSTTCGP, act =>
             {
                 // Every invoice gets the same tax code, taken from configuration.
                 act.MapFrom((invoice) => ConfigurationSettings.AppSettings["CompanyTaxcode"]);
             })
             .ForPath(e => e.DLHDon.TTChung.HDDCKPTQuan, act =>
             {
                 // KPTQuan 1 gives 1, type 2 with InvoiceTypeType 1 gives 0, and anything else
                 // gives null. The int? cast lets the conditional carry null.
                 act.MapFrom((invoice) => invoice.KPTQuan==1?1:(invoice.InvoiceType==2 && invoice.InvoiceTypeType==1?0:(int?)null));
             })
             .ForPath(e => e.DLHDon.NDHDon.TToan.TgTThue, act =>
             {
                 // Template code "2" gets an empty tax total. Otherwise up to six decimals are
                 // kept, so 1000.5 becomes "1000.5".
                 act.MapFrom((invoice) => invoice.TemptCode=="2" ? "" : invoice.MoneyTax.ToString("0.######"));
             })
             .ForPath(e => e.DLHDon.NDHDon.TToan.TgTCThue, act =>
             {
                 // Template code "2" is empty. Type 1 with InvoiceTypeType 11 or 14 reports
                 // TotalMoneyAfterDiscount, and all other cases report TotalMoneyNoTax.
                 act.MapFrom((invoice) => invoice.TemptCode == "2" ? "" : (invoice.InvoiceType==1 && (invoice.InvoiceTypeType == 11 || invoice.InvoiceTypeType == 14)? invoice.TotalMoneyAfterDiscount.ToString("0.######"): (invoice.TotalMoneyNoTax > 0? invoice.TotalMoneyNoTax.ToString("0.######"): invoice.TotalMoneyNoTax.ToString("0.######"))));
             })
            .ForPath(e => e.DLHDon.NDHDon.TToan.TTCKTMai, act =>
            {
                act.MapFrom((invoice) => invoice.Discount.ToString("0.######"));
            })
            .ForPath(e => e.DLHDon.NDHDon.TToan.TGTKhac, act =>
            { 
                // A null TotalReduct gives an empty string rather than "0".
                act.MapFrom((invoice) => invoice.TotalReduct == null ? "" : (invoice.TotalReduct ?? 0).ToString("0.######"));
            })
            .ForPath(e => e.DLHDon.NDHDon.TToan.TgTTTBSo, act =>
            {
                // Adds AuthorisedCollection to TotalMoney: 1100000 plus 50000 gives "1150000".
                act.MapFrom((invoice) => (invoice.TotalMoney + invoice.AuthorisedCollection).ToString("0.######"));
            })
             .ForPath(e => e.DLHDon.NDHDon.TToan.TgTTTBChu, act =>
             {
                 act.MapFrom((invoice) => invoice.TextTotalMoney);
             })
            .ForPath(e => e.DLHDon.NDHDon.NBan.Ten, act =>
            {
                // A blank SellerCompanyName falls back to SellerName.
                act.MapFrom((invoice) =>  !string.IsNullOrWhiteSpace(invoice.SellerCompanyName)? invoice.SellerCompanyName:invoice.SellerName);
            })
            .ForPath(e => e.DLHDon.NDHDon.NBan.MST, act =>
            {
                act.MapFrom((invoice) => invoice.SellerTaxCode);
            })
            .ForPath(e => e.DLHDon.NDHDon.NBan.DChi, act =>
            {
                act.MapFrom((invoice) => invoice.SellerCompanyAddress);
            })
            .ForPath(e => e.DLHDon.NDHDon.NBan.SDThoai, act =>
            {
                // The seller's phone, email, bank, fax and website are all ignored, so they stay
                // unset.
                act.Ignore();
            })
            .ForPath(e => e.DLHDon.NDHDon.NBan.DCTDTu, act =>
            {
                act.Ignore();
            })
            .ForPath(e => e.DLHDon.NDHDon.NBan.STKNHang, act =>
            {
                act.Ignore();
            })
            .ForPath(e => e.DLHDon.NDHDon.NBan.TNHang, act =>
            {
                act.Ignore();
            })
            .ForPath(e => e.DLHDon.NDHDon.NBan.Fax, act =>
            {
                act.Ignore();
            })
            .ForPath(e => e.DLHDon.NDHDon.NBan.Website, act =>
            {
                act.Ignore();
            })
            .ForPath(e => e.DLHDon.NDHDon.NBan.LDDNBo, act =>
            {
                // ManeuverCommandNo feeds LDDNBo for type 4 and HDKTSo for type 6, so the same
                // input lands in a different element depending on the type.
                act.MapFrom((invoice) => invoice.InvoiceType == 4?invoice.ManeuverCommandNo:null);
            })
            .ForPath(e => e.DLHDon.NDHDon.NBan.HDKTSo, act =>
            {
                act.MapFrom((invoice) => invoice.InvoiceType == 6 ? invoice.ManeuverCommandNo : null);
            })
             .ForPath(e => e.DLHDon.NDHDon.NBan.HDKTNgay, act =>
             {
                 // The contract date is filled only for type 6 and is null for every other type.
                 act.MapFrom((invoice) => invoice.InvoiceType == 6 ? $"{invoice.ManeuverCommandDate:yyyy-MM-dd}" : null);
             })
             .ForPath(e => e.DLHDon.NDHDon.NBan.DChi, act =>
             {
                 // For types 4 and 6 the seller address becomes PlaceofExport. Every other type
                 // uses SellerCompanyAddress, the same source as the earlier DChi rule.
                 act.MapFrom((invoice) => invoice.InvoiceType == 4 || invoice.InvoiceType == 6 ? invoice.PlaceofExport : invoice.SellerCompanyAddress);
             })
             .ForPath(e => e.DLHDon.NDHDon.NBan.HDSo, act =>
             {
                 // The contract number, transporter, transport mode and handler name are filled
                 // only for types 4 and 6. They are null for all other types.
                 act.MapFrom((invoice) => invoice.InvoiceType == 4 || invoice.InvoiceType == 6 ? invoice.ContractNo : null);
             })
             .ForPath(e => e.DLHDon.NDHDon.NBan.TNVChuyen, act =>
             {
                 act.MapFrom((invoice) => invoice.InvoiceType == 4 || invoice.InvoiceType == 6 ? invoice.TransporterName : null);
             })
             .ForPath(e => e.DLHDon.NDHDon.NBan.PTVChuyen, act =>
             {
                 act.MapFrom((invoice) => invoice.InvoiceType == 4 || invoice.InvoiceType == 6 ? invoice.ModesofTransport : null);
             })
              .ForPath(e => e.DLHDon.NDHDon.NBan.HVTNXHang, act =>
              {
                  // The seller-side handler comes from ContractName11, while the buyer-side name
                  // further down uses ContractName.
                  act.MapFrom((invoice) => invoice.InvoiceType == 4 || invoice.InvoiceType == 6 ? invoice.ContractName11 : null);
              })
        .ForPath(e => e.DLHDon.NDHDon.NMua.Ten, act =>
            {
                act.MapFrom((invoice) => invoice.CompanyName);
            })
            .ForPath(e => e.DLHDon.NDHDon.NMua.MST, act =>
            {
                act.MapFrom((invoice) => invoice.CompanyTaxcode);
            })
            .ForPath(e => e.DLHDon.NDHDon.NMua.DChi, act =>
            {
                // For types 4 and 6, a non-blank PlaceofImport replaces the buyer address. A blank
                // PlaceofImport, or any other type, falls back to CompanyAdd.
                act.MapFrom((invoice) => 
                (invoice.InvoiceType == 4 || invoice.InvoiceType == 6) && !string.IsNullOrWhiteSpace(invoice.PlaceofImport) ? invoice.PlaceofImport:invoice.CompanyAdd);
            })
            .ForPath(e => e.DLHDon.NDHDon.NMua.SDThoai, act =>
            {
                // The buyer's phone, email and bank fields are ignored.
                act.Ignore();
            })
            .ForPath(e => e.DLHDon.NDHDon.NMua.DCTDTu, act =>
            {
                act.Ignore();
            })
            .ForPath(e => e.DLHDon.NDHDon.NMua.STKNHang, act =>
            {
                act.Ignore();
            })
            .ForPath(e => e.DLHDon.NDHDon.NMua.TNHang, act =>
            {
                act.Ignore();
            })
            .ForPath(e => e.DLHDon.NDHDon.NMua.HVTNMHang, act =>
            {
                act.MapFrom((invoice) => invoice.ContractName);
            })
            .ForPath(e => e.DLHDon.NDHDon.NMua.DCTDTu, act =>
            {
                act.Ignore();
            })
           .ForPath(e => e.DLHDon.NDHDon.NMua.CCCDan, act =>
           {
               // Passport goes into CCCDan for types 1 and 2 and into CMND for types 22 and 23.
               // Every other type gets neither value.
               act.MapFrom((invoice) => invoice.InvoiceType == 1 || invoice.InvoiceType == 2 ? invoice.Passport : null);
           })
           .ForPath(e => e.DLHDon.NDHDon.NMua.CMND, act =>
           {
               act.MapFrom((invoice) => invoice.InvoiceType == 22 || invoice.InvoiceType == 23 ? invoice.Passport : null);
           })
            .ForAllOtherMembers((act) =>
            {
                // Anything without a rule above stays unset instead of being matched by name.
                act.Ignore();
            });
        }
    }
}
