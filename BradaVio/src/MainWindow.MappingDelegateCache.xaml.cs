/*
 * Builds AutoMapper member mappings between invoice shapes: domain KH and TCT invoices into
 * InvoiceModel and InvoiceDetailModel, and those models into TT78 XML HDon and HHDVu elements.
 * Each method takes the member configuration expression AutoMapper passes in and calls MapFrom
 * with one lambda, so the class holds no state of its own. Inbound text fields are found by key in
 * a TTin list and read from DLieu, while tax totals are picked by TSuat and converted through
 * MainWindow.RevertMoney. Outbound numbers are written as invariant-culture strings with at most
 * six decimals.
 */
using AutoMapper;
using Einvoince.Domain;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Web;
using DevExpress.Xpf.PdfViewer;
using System.Windows.Markup;
using log4net;
using Library;
using Library.Web;
using Einvoince.Domain.XML.TT78.HDon;
using System.IO.Compression;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using AutoUpdaterDotNET;
using System.Web.UI;
using Einvoince.Domain.Enum;
using PdfSharp.Drawing;
namespace BradaVio
{
    public partial class MainWindow
    {
        private sealed partial class MappingDelegateCache
        {
            /// <summary>
            /// One shared instance is enough because the class has no fields, so every mapping
            /// method behaves the same whichever caller uses it.
            /// </summary>
            public static readonly MappingDelegateCache Instance = new MappingDelegateCache();

            public MappingDelegateCache()
            {
            }

            internal void MapInvoiceCode(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                // The key is compared with ordinal, case-sensitive string equality, so it must
                // match the TTruong value exactly as spelled here; FirstOrDefault yields null when
                // no entry has that key.
                act.MapFrom<string>(HDon => HDon.DLHDon.TTChung.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "IvoiceCode").DLieu);
            }

            internal void MapConvertDate(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, DateTime?> act)
            {
                // The source value is the raw DLieu string, so AutoMapper has to convert it to the
                // DateTime? member; the text must be in a form that conversion accepts.
                act.MapFrom<string>(HDon => HDon.DLHDon.TTChung.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "ConvertDate").DLieu);
            }

            internal void MapGuideId(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                act.MapFrom<string>(HDon => HDon.DLHDon.TTChung.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "GuideId").DLieu);
            }

            internal void MapGuideCode(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                act.MapFrom<string>(HDon => HDon.DLHDon.TTChung.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "GuideCode").DLieu);
            }

            internal void MapInvoiceType(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, int?> act)
            {
                // DLieu is a string but the destination is int?, so AutoMapper converts the text;
                // InvoiceTypeType below follows the same pattern with a different key.
                act.MapFrom<string>(HDon => HDon.DLHDon.TTChung.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "InvoiceType").DLieu);
            }

            internal void MapInvoiceTypeType(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, int?> act)
            {
                act.MapFrom<string>(HDon => HDon.DLHDon.TTChung.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "InvoiceTypeType").DLieu);
            }

            internal void MapSellerName(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                // Seller fields come from the NBan party's own TTKhac list, not from the general
                // TTChung list used above, so a key with the same name in another list is not
                // picked up.
                act.MapFrom<string>(HDon => HDon.DLHDon.NDHDon.NBan.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "SellerName").DLieu);
            }

            internal void MapSellerFax(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                act.MapFrom<string>(HDon => HDon.DLHDon.NDHDon.NBan.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "SellerFax").DLieu);
            }

            internal void MapSellerPhoneNumber(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                act.MapFrom<string>(HDon => HDon.DLHDon.NDHDon.NBan.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "SellerPhoneNumber").DLieu);
            }

            internal void MapSellerEmail(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                act.MapFrom<string>(HDon => HDon.DLHDon.NDHDon.NBan.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "SellerEmail").DLieu);
            }

            internal void MapSellerWebsite(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                act.MapFrom<string>(HDon => HDon.DLHDon.NDHDon.NBan.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "SellerWebsite").DLieu);
            }

            internal void MapSellerBank(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                act.MapFrom<string>(HDon => HDon.DLHDon.NDHDon.NBan.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "SellerBank").DLieu);
            }

            internal void MapSellerAccountBank(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                // The key looked up is "SellerAccBank", which is shorter than the member name.
                act.MapFrom<string>(HDon => HDon.DLHDon.NDHDon.NBan.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "SellerAccBank").DLieu);
            }

            internal void MapBuyerEmail(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                // Buyer keys are unprefixed ("Email", "Phone", "Fax", "Bank") and are read only
                // from NMua's TTKhac list, so they cannot collide with the seller keys.
                act.MapFrom<string>(HDon => HDon.DLHDon.NDHDon.NMua.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "Email").DLieu);
            }

            internal void MapBuyerContractName(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                act.MapFrom<string>(HDon => HDon.DLHDon.NDHDon.NMua.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "ContractName").DLieu);
            }

            internal void MapBuyerPhone(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                act.MapFrom<string>(HDon => HDon.DLHDon.NDHDon.NMua.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "Phone").DLieu);
            }

            internal void MapBuyerFax(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                act.MapFrom<string>(HDon => HDon.DLHDon.NDHDon.NMua.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "Fax").DLieu);
            }

            internal void MapBuyerAccountBank(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                act.MapFrom<string>(HDon => HDon.DLHDon.NDHDon.NMua.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "AccBank").DLieu);
            }

            internal void MapBuyerBank(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                act.MapFrom<string>(HDon => HDon.DLHDon.NDHDon.NMua.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "Bank").DLieu);
            }

            internal void MapNonTaxableAmount(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, decimal> act)
            {
                // Picks the rate summary whose TSuat is "KCT" and takes its ThTien amount;
                // RevertMoney turns that value into the decimal the model stores.
                act.MapFrom<decimal>(HDon => MainWindow.RevertMoney(HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault(e => e.TSuat == "KCT").ThTien));
            }

            internal void MapNonTaxableTax(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, decimal> act)
            {
                // Same "KCT" summary as the amount above, but takes the TThue tax field.
                act.MapFrom<decimal>(HDon => MainWindow.RevertMoney(HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault(e => e.TSuat == "KCT").TThue));
            }

            internal void MapZeroRateAmount(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, decimal> act)
            {
                // The rate summaries are matched by their exact TSuat text, here "0%"; the 5% and
                // 10% pairs below differ only in that string.
                act.MapFrom<decimal>(HDon => MainWindow.RevertMoney(HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault(e => e.TSuat == "0%").ThTien));
            }

            internal void MapZeroRateTax(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, decimal> act)
            {
                act.MapFrom<decimal>(HDon => MainWindow.RevertMoney(HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault(e => e.TSuat == "0%").TThue));
            }

            internal void MapFivePercentAmount(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, decimal> act)
            {
                act.MapFrom<decimal>(HDon => MainWindow.RevertMoney(HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault(e => e.TSuat == "5%").ThTien));
            }

            internal void MapFivePercentTax(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, decimal> act)
            {
                act.MapFrom<decimal>(HDon => MainWindow.RevertMoney(HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault(e => e.TSuat == "5%").TThue));
            }

            internal void MapTenPercentAmount(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, decimal> act)
            {
                act.MapFrom<decimal>(HDon => MainWindow.RevertMoney(HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault(e => e.TSuat == "10%").ThTien));
            }

            internal void MapTenPercentTax(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, decimal> act)
            {
                act.MapFrom<decimal>(HDon => MainWindow.RevertMoney(HDon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault(e => e.TSuat == "10%").TThue));
            }

            internal void MapPaymentTerm(IMemberConfigurationExpression<Einvoince.Domain.KH.HDon, InvoiceModel, string> act)
            {
                // PaymentTerm is read from the TTKhac list directly under DLHDon, a third location
                // besides TTChung and the party blocks.
                act.MapFrom<string>(HDon => HDon.DLHDon.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "PaymentTerm").DLieu);
            }

            internal void MapTaxRate(IMemberConfigurationExpression<Einvoince.Domain.KH.HHDVu, InvoiceDetailModel, int?> act)
            {
                // Only four exact strings are recognised: "KCT" gives -1, "0%" gives 0, "5%" gives
                // 5 and "10%" gives 10. Anything else, such as "8%" or " 5%" with a space, gives
                // null.
                act.MapFrom<int?>(detail => detail.TSuat == "KCT" ? (int?)-1
                    : detail.TSuat == "0%" ? (int?)0
                    : detail.TSuat == "5%" ? (int?)5
                    : detail.TSuat == "10%" ? (int?)10
                    : null);
            }

            internal void MapTctTaxRate(IMemberConfigurationExpression<Einvoince.Domain.TCT.HHDVu, InvoiceDetailModel, int?> act)
            {
                // Unlike the KH version, any whole-number percentage is accepted: "8%" trims to
                // "8" and becomes 8. A bare "%" is sent to -1 with "KCT", because trimming it
                // would leave an empty string, which Convert.ToInt16 rejects with a
                // FormatException. Text such as "5.5%" also fails in that call.
                act.MapFrom<int>(detail => detail.TSuat == "KCT" || detail.TSuat == "%"
                    ? -1
                    : (int)Convert.ToInt16(detail.TSuat.Trim('%')));
            }

            internal void MapInvoiceKind(IPathConfigurationExpression<InvoiceModel, Einvoince.Domain.XML.TT78.HDon.HDon, string> act)
            {
                // KPTQuan == 1 is checked first, so it yields 1 even when InvoiceType is 2 and
                // InvoiceTypeType is 1. Only that type pair without KPTQuan 1 yields 0, and all
                // other cases yield null. The int? result is then converted to the string
                // destination by AutoMapper.
                act.MapFrom<int?>(invoice => invoice.KPTQuan == 1 ? (int?)1
                    : invoice.InvoiceType == 2 && invoice.InvoiceTypeType == 1 ? (int?)0
                    : null);
            }

            /// <summary>
            /// A discounted total of zero or less falls back to the total without tax. "0.######"
            /// keeps up to six decimals and drops trailing zeros, so 1500.500000 is written as
            /// "1500.5" and 2000.00 as "2000". ToString uses the invariant culture, so the decimal
            /// separator is always a period.
            /// </summary>
            internal void MapAmountAfterDiscount(IMemberConfigurationExpression<InvoiceModel, Einvoince.Domain.XML.TT78.HDon.HDon, string> act)
            {
                act.MapFrom<string>(invoice => invoice.TotalMoneyAfterDiscount > 0m
                    ? invoice.TotalMoneyAfterDiscount.ToString("0.######", CultureInfo.InvariantCulture)
                    : invoice.TotalMoneyNoTax.ToString("0.######", CultureInfo.InvariantCulture));
            }

            internal void MapProductName(IMemberConfigurationExpression<InvoiceDetailModel, Einvoince.Domain.XML.TT78.HDon.HHDVu, string> act)
            {
                // Trim runs before Replace, so leading and trailing newlines are removed rather
                // than turned into spaces. "Pen\nBlue " becomes "Pen Blue". Only '\n' is replaced,
                // so "A\r\nB" becomes "A\r B".
                act.MapFrom<string>(s => s.ProductName.Trim().Replace('\n', ' '));
            }

            internal void MapQuantity(IMemberConfigurationExpression<InvoiceDetailModel, Einvoince.Domain.XML.TT78.HDon.HHDVu, string> act)
            {
                // A missing Number gives a null string instead of "0". When present, 2.500 is
                // written as "2.5", and a value with more than six decimals is rounded, so
                // 1.2345678 becomes "1.234568".
                act.MapFrom<string>(s => s.Number != null ? s.Number.Value.ToString("0.######", CultureInfo.InvariantCulture) : null);
            }

            internal void MapUnitPrice(IMemberConfigurationExpression<InvoiceDetailModel, Einvoince.Domain.XML.TT78.HDon.HHDVu, string> act)
            {
                // Price follows the same rule as Quantity: null stays null, otherwise the value is
                // written with up to six invariant decimals.
                act.MapFrom<string>(s => s.Price != null ? s.Price.Value.ToString("0.######", CultureInfo.InvariantCulture) : null);
            }

            internal void MapLineTotal(IMemberConfigurationExpression<InvoiceDetailModel, Einvoince.Domain.XML.TT78.HDon.HHDVu, string> act)
            {
                // Any value in TotalMoneyAfterDiscount is used, zero included, so 0 is written as
                // "0". This differs from MapAmountAfterDiscount, which falls back when the total
                // is zero or less. TotalMoney is used only when the discounted total is null.
                act.MapFrom<string>(s => s.TotalMoneyAfterDiscount != null
                    ? s.TotalMoneyAfterDiscount.Value.ToString("0.######", CultureInfo.InvariantCulture)
                    : s.TotalMoney.ToString("0.######", CultureInfo.InvariantCulture));
            }
        }
    }
}
