/*
 * Converts an HDon invoice object from the TT78 XML domain into the application's InvoiceModel
 * through AutoMapper. The one static method builds a mapping configuration whose rules are written
 * in the model-to-HDon direction. Those rules fill the invoice header, totals, seller and buyer
 * sections with formatted strings and with two AppSettings values. The method then uses the
 * reverse of that map to read the given HDon. No state is kept between calls: each call creates
 * its own configuration and mapper, maps the given object and returns a new model.
 */
namespace BradaVio
{
    using AutoMapper;

    using DevExpress.Xpf.PdfViewer;

    using Einvoince.Domain;
    using Einvoince.Domain.XML.TT78.HDon;

    
    using Library;

    using Microsoft.Win32;

    using System.Security.Cryptography;
    using System.Security.Cryptography.Xml;
    using System.Security.Cryptography.X509Certificates;

    using System.Web;
    using System.Windows;
    using System.Windows.Controls;
    using System.Runtime.Remoting;
    using System.Configuration;
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Map 

        /// <summary>
        /// Static and independent of any window instance, so it can be called without a MainWindow.
        /// Besides InObj, the only outside input the rules refer to is the application
        /// configuration read through ConfigurationSettings.AppSettings.
        /// </summary>
        public static InvoiceModel Map78ToInvoice(Einvoince.Domain.XML.TT78.HDon.HDon InObj)
        {
            // The configuration is built inside the method, so every call repeats the whole
            // mapping setup. The mapper created from it is used for a single Map call and then
            // dropped.
            var config = new MapperConfiguration(cfg =>
            {
                // Rules are declared from InvoiceModel to HDon. The THDon ternary is tested in
                // order, so the two subtype checks for InvoiceType 2 must stay above the plain
                // InvoiceType 2 branch. For example, type 2 with subtype 3 gives the national
                // reserve text, type 2 with subtype 5 falls to the general sales text, and type 5
                // ends at the "other" text. Amounts use "0.######", so 1500.50 becomes "1500.5".
                // The exchange rate uses "0.##", so 23500 becomes "23500". Payment terms accept
                // both the plain code and the form ending in 1, such as "CK" and "CK1".
                cfg.CreateMap<InvoiceModel, Einvoince.Domain.XML.TT78.HDon.HDon>() // công ty xuất hóa đơn(Bán)
                //===========================Thông tin chung==========================
           
                //Lấy loại hóa đơn
                .ForPath(e => e.DLHDon.TTChung.THDon, invoiceModel => invoiceModel.MapFrom(
                    invoice => invoice.InvoiceType == 1 ? "Hóa đơn điện tử giá trị gia tăng" :
                    invoice.InvoiceType == 2 && invoice.InvoiceTypeType == 2 ? "Hóa đơn điện tử bán tài sản công" :
                    invoice.InvoiceType == 2 && invoice.InvoiceTypeType == 3 ? "Hóa đơn điện tử bán hàng dự trữ quốc gia" :
                    invoice.InvoiceType == 2 ? "Hóa đơn điện tử bán hàng" :
                    invoice.InvoiceType == 4 ? "Phiếu xuất kho kiêm vận chuyển nội bộ điện tử" :
                    invoice.InvoiceType == 6 ? "Phiếu xuất kho gửi đại lý" : "Hóa đơn điện tử khác"))
                .ForPath(e => e.DLHDon.TTChung.KHMSHDon, invoiceModel => invoiceModel.MapFrom(invoice => invoice.TemptCode))
                    .ForPath(e => e.DLHDon.TTChung.KHHDon, invoiceModel => invoiceModel.MapFrom(invoice => invoice.Symbol))
                    .ForPath(e => e.DLHDon.TTChung.SHDon, invoiceModel => invoiceModel.MapFrom(invoice => invoice.InvoiceNumber))
                //Ngày lập(Ngày xuất hóa đơn)
               .ForPath(e => e.DLHDon.TTChung.NLap, invoiceModel => invoiceModel.MapFrom(invoice => string.Format("{0:yyyy-MM-dd}", invoice.DateofInvoice)))

                //Tiền tệ
                .ForPath(e => e.DLHDon.TTChung.DVTTe, invoiceModel => invoiceModel.MapFrom(invoice => invoice.MoneyCode))
                //Tỷ giá
                .ForPath(e => e.DLHDon.TTChung.TGia, invoiceModel => invoiceModel.MapFrom(invoice => invoice.ExchangeRate.ToString("0.##")))
                //Hình thức thanh toán
                .ForPath(e => e.DLHDon.TTChung.HTTToan, invoiceModel => invoiceModel.MapFrom(invoice => invoice.PaymentTerm == "TM1" || invoice.PaymentTerm == "TM" ? "Tiền mặt" :
                                                                                                     invoice.PaymentTerm == "CK1" || invoice.PaymentTerm == "CK" ? "Chuyển khoản" :
                                                                                                     invoice.PaymentTerm == "TM/CK1" || invoice.PaymentTerm == "TM/CK" ? "Tiền mặt/Chuyển khoản" :
                                                                                                     invoice.PaymentTerm == "KTT" ? "Không thanh toán" : "Khác"))
                // mã số thuế người bán trung gian
                .ForPath(e => e.DLHDon.TTChung.MSTTCGP, invoiceModel => invoiceModel.MapFrom(invoice => ConfigurationSettings.AppSettings["CompanyTaxcode"]))
                // mã số chi cục thuế
                .ForPath(e => e.DLHDon.TTChung.HDDCKPTQuan, invoiceModel => invoiceModel.MapFrom(invoice => ConfigurationSettings.AppSettings["CompanyTaxcodeNumber"]))
                #region Tổng số
                //Tổng tiền Thuế
                .ForPath(e => e.DLHDon.NDHDon.TToan.TgTThue, invoiceModel => invoiceModel.MapFrom(invoice => invoice.MoneyTax.ToString("0.######")))
               //Tổng tiền chưa thuế
               .ForPath(e => e.DLHDon.NDHDon.TToan.TgTCThue, invoiceModel => invoiceModel.MapFrom(invoice => invoice.MoneyWithoutTax.ToString("0.######")))
                //Tổng chiết khấu tiền mặt
                .ForPath(e => e.DLHDon.NDHDon.TToan.TTCKTMai, invoiceModel => invoiceModel.MapFrom(invoice => invoice.Discount.ToString("0.######")))
                //Tổng giá trị thanh toán bằng số
                .ForPath(e => e.DLHDon.NDHDon.TToan.TgTTTBSo, invoiceModel => invoiceModel.MapFrom(invoice => invoice.TotalMoney.ToString("0.######")))
                //Tổng giá trị thanh toán bằng chữ
                .ForPath(e => e.DLHDon.NDHDon.TToan.TgTTTBChu, invoiceModel => invoiceModel.MapFrom(invoice => invoice.TextTotalMoney))
                #endregion


                // Thông tin người bán
                .ForPath(e => e.DLHDon.NDHDon.NBan.Ten, invoiceModel => invoiceModel.MapFrom(invoice => !string.IsNullOrWhiteSpace(invoice.SellerCompanyName) ? invoice.SellerCompanyName : invoice.SellerName))
                .ForPath(e => e.DLHDon.NDHDon.NBan.MST, invoiceModel => invoiceModel.MapFrom(invoice => invoice.SellerTaxCode))
                // công ty bán hàng thì xuất kho tại địa chỉ gì
                .ForPath(e => e.DLHDon.NDHDon.NBan.DChi, invoiceModel => invoiceModel.MapFrom(invoice => invoice.InvoiceType == 4 && !string.IsNullOrWhiteSpace(invoice.PlaceofExport) ? invoice.PlaceofExport : invoice.SellerCompanyAddress))
                .ForPath(e => e.DLHDon.NDHDon.NBan.SDThoai, invoiceModel => invoiceModel.Ignore())
                .ForPath(e => e.DLHDon.NDHDon.NBan.DCTDTu, invoiceModel => invoiceModel.Ignore())
                .ForPath(e => e.DLHDon.NDHDon.NBan.STKNHang, invoiceModel => invoiceModel.Ignore())
                .ForPath(e => e.DLHDon.NDHDon.NBan.TNHang, invoiceModel => invoiceModel.Ignore())
                .ForPath(e => e.DLHDon.NDHDon.NBan.Fax, invoiceModel => invoiceModel.Ignore())
                .ForPath(e => e.DLHDon.NDHDon.NBan.Website, invoiceModel => invoiceModel.Ignore())
                //Lệnh điều động nội bộ
                .ForPath(e => e.DLHDon.NDHDon.NBan.LDDNBo,
                invoiceModel => { invoiceModel.Condition(s => s.Source.InvoiceType == 4);
                // Condition and MapFrom sit in one options block, so the condition guards only
                // this member. With InvoiceType 4, LDDNBo takes ManeuverCommandNo; with type 1 or
                // 2, LDDNBo is left unset.
                invoiceModel.MapFrom(invoice => invoice.ManeuverCommandNo); })
                //Phương tiện vận chuyển
                .ForPath(e => e.DLHDon.NDHDon.NBan.PTVChuyen, invoiceModel => { invoiceModel.Condition(s => s.Source.InvoiceType == 4);
                // Same guard as the internal order above: the means of transport is written only
                // for InvoiceType 4. Type 4 is also the only case where the seller and buyer
                // addresses and the buyer name may switch to PlaceofExport, PlaceofImport and
                // TransporterName.
                invoiceModel.MapFrom(invoice => invoice.ModesofTransport); })


                // Thông tin người mua
                .ForPath(e => e.DLHDon.NDHDon.NMua.Ten, invoiceModel => invoiceModel.MapFrom(invoice => invoice.CompanyName))
                .ForPath(e => e.DLHDon.NDHDon.NMua.MST, invoiceModel => invoiceModel.MapFrom(invoice => invoice.CompanyTaxcode))
                // đối với invoiceType loại 4 cần có nơi xuất hàng, nơi nhập
                .ForPath(e => e.DLHDon.NDHDon.NMua.DChi, invoiceModel => invoiceModel.MapFrom(invoice => invoice.InvoiceType == 4 && !string.IsNullOrWhiteSpace(invoice.PlaceofImport) ? invoice.PlaceofImport : invoice.CompanyAdd))
                .ForPath(e => e.DLHDon.NDHDon.NMua.SDThoai, invoiceModel => invoiceModel.Ignore())
                .ForPath(e => e.DLHDon.NDHDon.NMua.DCTDTu, invoiceModel => invoiceModel.Ignore())
                .ForPath(e => e.DLHDon.NDHDon.NMua.STKNHang, invoiceModel => invoiceModel.Ignore())
                .ForPath(e => e.DLHDon.NDHDon.NMua.TNHang, invoiceModel => invoiceModel.Ignore())
                // bắt buộc phải có tên người mua hàng vô
                .ForPath(e => e.DLHDon.NDHDon.NMua.HVTNMHang, invoiceModel => invoiceModel.MapFrom(invoice => invoice.InvoiceType == 4 && !string.IsNullOrWhiteSpace(invoice.TransporterName) ? invoice.TransporterName : invoice.ContractName))
                .ForPath(e => e.DLHDon.NDHDon.NMua.DCTDTu, invoiceModel => invoiceModel.Ignore())
                .ForPath(e => e.DLHDon.NDHDon.NMua.CCCDan, invoiceModel => invoiceModel.MapFrom(invoice => invoice.InvoiceType == 1 || invoice.InvoiceType == 2 ? invoice.Passport : null))
                .ForPath(e => e.DLHDon.NDHDon.NMua.CMND, invoiceModel => invoiceModel.MapFrom(invoice => invoice.InvoiceType == 22 || invoice.InvoiceType == 23 ? invoice.Passport : null))
                // The map above runs from the invoice model to the TT78 file; this method reads the
                // file, so the reverse map is the one used. It reads back the members mapped from a
                // plain property (e.g. KHMSHDon to TemptCode); every other member stays unset.
                .ReverseMap()
                .ForAllOtherMembers(o => o.Ignore());
            });

            // The generic arguments select the HDon-to-InvoiceModel map that ReverseMap created. A
            // new InvoiceModel is built and returned rather than filling an existing one.
            return config.CreateMapper().Map<Einvoince.Domain.XML.TT78.HDon.HDon, InvoiceModel>(InObj);
        }
        #endregion
    }
}
