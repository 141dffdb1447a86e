/*
 * Converts parsed e-invoice data into the application's invoice models using AutoMapper. One
 * method maps a TCT invoice header (HDon) to an InvoiceModel, and two others map detail lines from
 * the KH and TCT schemas to InvoiceDetailModel lists. Monetary strings in all of them pass through
 * RevertMoney, and tax rates pass through GetTaxRate. Each method builds its own
 * MapperConfiguration on every call, so the methods share no mapping state and can be called in
 * any order.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using Einvoince.Domain;
using System.Globalization;
using Microsoft.Win32;
using System.Security.Cryptography.X509Certificates;
using AutoUpdaterDotNET;
using Library;
using System.Web;
using log4net;
using Library.Web;
using System.Web.Hosting;
using System.IO.Compression;
using System.Windows.Threading;
using Einvoince.Domain.TCT;
using System.Windows.Automation;
using Microsoft.SqlServer.Server;
using AutoMapper;
using Einvoince.Domain.KH;
using System.Xml.Serialization;

namespace BradaVio
{
    /// <summary>
    /// Logic cho MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Reads header values from DLHDon.TTChung and party and total values from DLHDon.NDHDon,
        /// flattening the nested structure into one InvoiceModel. Members without an explicit rule
        /// are left to AutoMapper's own name-based matching.
        /// </summary>
        public static InvoiceModel Map92toinvoice(Einvoince.Domain.TCT.HDon InObj)
        {
            var config = new MapperConfiguration(cfg =>
            {
                // The InvoiceType rule compares the TTChung.THDon text against three fixed labels,
                // yielding 1, 2 or 4, and any other text yields 0. PaymentTerm turns HTTToan codes
                // 1, 2, 3 and 5 into "TM", "CK", "TM/CK" and "KTT", and any other code becomes its
                // number as text, so 4 gives "4". ExchangeRate is mapped only when TGia is
                // non-null. Otherwise the destination keeps its default rather than passing null
                // to RevertMoney.
                cfg.CreateMap<Einvoince.Domain.TCT.HDon, InvoiceModel>().ForMember(e => e.DateofInvoice, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.NLap))
                                                                   .ForMember(e => e.InvoiceNumber, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.SHDon))
                                                                   .ForMember(e => e.Symbol, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.KHHDon))
                                                                   .ForMember(e => e.TemptCode, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.KHMSHDon))
                                                                   .ForMember(e => e.ExchangeRate, act => { act.PreCondition(HDon => HDon.DLHDon.TTChung.TGia != null); act.MapFrom(HDon => RevertMoney(HDon.DLHDon.TTChung.TGia)); })
                                                                   .ForMember(e => e.MoneyCode, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.DVTTe))
                                                                   .ForMember(e => e.IvoiceCode, act => act.MapFrom(HDon => HDon.DLHDon.TTChung.MTCuu))
                                                                   .ForMember(e => e.InvoiceType, act => act.MapFrom(HDon => (HDon.DLHDon.TTChung.THDon == "Hóa đơn giá trị gia tăng") ? 1 : (HDon.DLHDon.TTChung.THDon == "Hóa đơn bán hàng") ? 2 : (HDon.DLHDon.TTChung.THDon == "Phiếu xuất kho kiêm vận chuyển nội bộ") ? 4 : 0))
                                                                   .ForMember(e => e.SellerTaxCode, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.MST))
                                                                   .ForMember(e => e.SellerCompanyName, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.Ten))
                                                                   .ForMember(e => e.SellerCompanyAddress, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.DChi))
                                                                   .ForMember(e => e.CompanyName, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NMua.Ten))
                                                                   .ForMember(e => e.CompanyTaxcode, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NMua.MST))
                                                                   .ForMember(e => e.CompanyAdd, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.NMua.DChi))
                                                                   .ForMember(e => e.PaymentTerm, act => act.MapFrom(HDon => (HDon.DLHDon.TTChung.HTTToan == 1) ? "TM" : (HDon.DLHDon.TTChung.HTTToan == 2) ? "CK" : (HDon.DLHDon.TTChung.HTTToan == 3) ? "TM/CK" : (HDon.DLHDon.TTChung.HTTToan == 5) ? "KTT" : HDon.DLHDon.TTChung.HTTToan.ToString()))
                                                                   .ForMember(e => e.TotalMoney, act => act.MapFrom(HDon => RevertMoney(HDon.DLHDon.NDHDon.TToan.TgTTTBSo)))
                                                                   .ForMember(e => e.TextTotalMoney, act => act.MapFrom(HDon => HDon.DLHDon.NDHDon.TToan.TgTTTBChu));
            });
            // Builds a mapper from the configuration above and maps the single invoice object.
            return config.CreateMapper().Map<Einvoince.Domain.TCT.HDon, InvoiceModel>(InObj);
        }

        /// <summary>
        /// Maps line items from the KH schema. Here the product name comes from Ten, and no
        /// ProductCode rule is declared.
        /// </summary>
        public static List<InvoiceDetailModel> Map19Details(List<Einvoince.Domain.KH.HHDVu> InObj)
        {
            var config = new MapperConfiguration(cfg =>
            {
                // Type uses TChat only when it is positive, so a TChat of 0 or -2 becomes 1. Price
                // and TotalMoney are parsed from their string forms by RevertMoney, and Tax is
                // produced by GetTaxRate from TSuat.
                cfg.CreateMap<Einvoince.Domain.KH.HHDVu, InvoiceDetailModel>().ForMember(e => e.Type, act => act.MapFrom(detail => detail.TChat > 0 ? detail.TChat : 1))
                                                          .ForMember(e => e.STT, act => act.MapFrom(detail => detail.STT))
                                                          .ForMember(e => e.ProductName, act => act.MapFrom(detail => detail.Ten))
                                                          .ForMember(e => e.Unit, act => act.MapFrom(detail => detail.DVTinh))
                                                          .ForMember(e => e.Price, act => act.MapFrom(detail => RevertMoney(detail.DGia)))
                                                          .ForMember(e => e.Number, act => act.MapFrom(detail => detail.SLuong))
                                                          .ForMember(e => e.TotalMoney, act => act.MapFrom(detail => RevertMoney(detail.ThTien)))
                                                          .ForMember(e => e.Tax, act => act.MapFrom(detail => GetTaxRate(detail.TSuat)));
            });
            // Mapping List to List applies the element map above to each item, producing a new
            // list of InvoiceDetailModel.
            return config.CreateMapper().Map<List<Einvoince.Domain.KH.HHDVu>, List<InvoiceDetailModel>>(InObj);
        }

        /// <summary>
        /// Does the same as Map19Details for the TCT schema. The differences are that the name
        /// comes from THHDVu and ProductCode is filled from MHHDVu.
        /// </summary>
        public static List<InvoiceDetailModel> Map92Details(List<Einvoince.Domain.TCT.HHDVu> InObj)
        {
            var config = new MapperConfiguration(cfg =>
            {
                // Uses the same Type fallback as Map19Details, so a non-positive TChat maps to 1.
                cfg.CreateMap<Einvoince.Domain.TCT.HHDVu, InvoiceDetailModel>().ForMember(e => e.Type, act => act.MapFrom(detail => detail.TChat > 0 ? detail.TChat : 1))
                                                          .ForMember(e => e.STT, act => act.MapFrom(detail => detail.STT))
                                                          .ForMember(e => e.ProductName, act => act.MapFrom(detail => detail.THHDVu))
                                                          .ForMember(e => e.Unit, act => act.MapFrom(detail => detail.DVTinh))
                                                          .ForMember(e => e.Price, act => act.MapFrom(detail => RevertMoney(detail.DGia)))
                                                          .ForMember(e => e.Number, act => act.MapFrom(detail => detail.SLuong))
                                                          .ForMember(e => e.ProductCode, act => act.MapFrom(detail => detail.MHHDVu))
                                                          .ForMember(e => e.TotalMoney, act => act.MapFrom(detail => RevertMoney(detail.ThTien)))
                                                          .ForMember(e => e.Tax, act => act.MapFrom(detail => GetTaxRate(detail.TSuat)));
            });
            return config.CreateMapper().Map<List<Einvoince.Domain.TCT.HHDVu>, List<InvoiceDetailModel>>(InObj);
        }

        /// <summary>
        /// Parses a money string using "." as the decimal separator. This keeps the result
        /// independent of the thread's current culture, which Decimal.Parse would otherwise use.
        /// For example, "1234.50" gives 1234.50m.
        /// </summary>
        private static decimal RevertMoney(string s)
        {
            // Only the decimal separator is set. With Decimal.Parse's default number style, the
            // format's "," group separator is also accepted, so "1,234.5" parses to 1234.5m.
            var format = new NumberFormatInfo { NumberDecimalSeparator = "." };
            return Decimal.Parse(s, format);
        }
    }
}
