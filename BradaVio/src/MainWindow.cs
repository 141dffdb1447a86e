/*
 * Converts deserialized TT78 invoice objects (HDon and its HHDVu lines) into the application's
 * InvoiceModel and InvoiceDetailModel using AutoMapper. Each method builds a new
 * MapperConfiguration on every call, creates a mapper from it and maps the input in one
 * expression, so no mapper state is shared between calls. Money fields pass through RevertMoney
 * before they are stored, and the detail tax field passes through GetTaxRate.
 */
using AutoMapper;
using log4net;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.HDon;
using HDon = Einvoince.Domain.XML.TT78.HDon.HDon;
using Library;
using BradaVio;

namespace BradaVio
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Maps each HHDVu line to an InvoiceDetailModel in list order. ForAllOtherMembers ignores
        /// every destination member not named here, so those members keep their default values
        /// instead of being filled by name matching. A null DGia gives a null ProductPrice, but a
        /// null ThTien gives an Amountv2 of 0 rather than null. An empty input list gives an empty
        /// result list.
        /// </summary>
        public static List<InvoiceDetailModel> Map78Details(List<HHDVu> InObj)
        {
            // DiscountAmount is read from the STCKhau value and converted to the destination type.
            return    new MapperConfiguration(cfg => cfg.CreateMap<HHDVu, InvoiceDetailModel>()
               .ForMember(d => d.Type, act => { act.MapFrom(s => s.TChat); })
               .ForMember(d => d.ProductCode, act => { act.MapFrom(s => s.MHHDVu); })
               .ForMember(d => d.ProductName, act => { act.MapFrom(s => s.THHDVu); })
               .ForMember(d => d.Unit, act => { act.MapFrom(s => s.DVTinh); })
               .ForMember(d => d.Quantity, act => { act.MapFrom(s => s.SLuong); })
               .ForMember(d => d.ProductPrice, act => { act.MapFrom(s => s.DGia != null ? RevertMoney(s.DGia) : (decimal?)null); })
               .ForMember(d => d.DiscountRate, act => { act.MapFrom(s => s.TLCKhau); })
               .ForMember(d => d.DiscountAmount, act => { act.MapFrom(s => s.STCKhau); })
               .ForMember(d => d.Amountv2, act => { act.MapFrom(s => s.ThTien != null ? RevertMoney(s.ThTien) : 0m); })
               .ForMember(d => d.Tax, act => { act.MapFrom(s => GetTaxRate(s.TSuat)); })
              .ForAllOtherMembers(act => { act.Ignore(); })
              ).CreateMapper().Map<List<HHDVu>, List<InvoiceDetailModel>>(InObj);
           
        }
        /// <summary>
        /// Maps the header, seller, buyer and totals of one HDon onto a single InvoiceModel. Line
        /// items are not mapped here; Map78Details handles them separately.
        /// </summary>
        public static InvoiceModel Map78toinvoiceN(HDon InObj)
        {
            // The PreCondition on ExchangeRate skips that member when TGia is null, so it keeps
            // its default instead of RevertMoney being called on null. InvoiceType compares THDon
            // exactly against three titles and yields 1, 2 or 4, or 0 for any other text; for
            // example "Hóa đơn điện tử bán hàng" becomes 2. Tax is fixed at 5, InvoiceTypeType at
            // 2, and every per-rate amount field at 0. PaymentTerm turns the HTTToan codes 1, 2, 3
            // and 5 into TM, CK, TM/CK and KTT, and passes any other code through unchanged, so
            // "4" stays "4". No ignore rule is set, so InvoiceModel members not listed are left to
            // AutoMapper's same-name matching.
            return new MapperConfiguration(cfg => cfg.CreateMap<HDon, InvoiceModel>()
            .ForMember(e => e.DateofInvoice, act => { act.MapFrom(HDon => HDon.DLHDon.TTChung.NLap); })
            .ForMember(e => e.InvoiceNumber, act => { act.MapFrom(HDon => HDon.DLHDon.TTChung.SHDon); })
            .ForMember(e => e.Symbol, act => { act.MapFrom(HDon => HDon.DLHDon.TTChung.KHHDon); })
            .ForMember(e => e.TemptCode, act => { act.MapFrom(HDon => HDon.DLHDon.TTChung.KHMSHDon); })
            .ForMember(e => e.ExchangeRate, act => { act.PreCondition(HDon => HDon.DLHDon.TTChung.TGia != null); act.MapFrom(HDon => RevertMoney(HDon.DLHDon.TTChung.TGia)); })
            .ForMember(e => e.MoneyCode, act => { act.MapFrom(HDon => HDon.DLHDon.TTChung.DVTTe); })
            .ForMember(e => e.InvoiceType, act => { act.MapFrom(HDon => ((HDon.DLHDon.TTChung.THDon == "Hóa đơn điện tử giá trị gia tăng") ? 1 : ((HDon.DLHDon.TTChung.THDon == "Hóa đơn điện tử bán hàng") ? 2 : ((HDon.DLHDon.TTChung.THDon == "Phiếu xuất kho kiêm vận chuyển nội bộ điện tử") ? 4 : 0)) )); })
            .ForMember(e => e.InvoiceTypeType, act => { act.MapFrom(HDon => 2); })
            .ForMember(e => e.SellerTaxCode, act => { act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.MST); })
            .ForMember(e => e.SellerCompanyName, act => { act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.Ten); })
            .ForMember(e => e.SellerCompanyAddress, act => { act.MapFrom(HDon => HDon.DLHDon.NDHDon.NBan.DChi); })
            .ForMember(e => e.CompanyName, act => { act.MapFrom(HDon => HDon.DLHDon.NDHDon.NMua.Ten); })
            .ForMember(e => e.CompanyTaxcode, act => { act.MapFrom(HDon => HDon.DLHDon.NDHDon.NMua.MST); })
            .ForMember(e => e.CompanyAdd, act => { act.MapFrom(HDon => HDon.DLHDon.NDHDon.NMua.DChi); })
            .ForMember(e => e.Tax, act => { act.MapFrom(HDon => 5); })
            .ForMember(e => e.AmountNoTax, act => { act.MapFrom(HDon => 0); })
            .ForMember(e => e.AmountNo, act => { act.MapFrom(HDon => 0); })
            .ForMember(e => e.AmountNoTax0, act => { act.MapFrom(HDon => 0); })
            .ForMember(e => e.Amount0, act => { act.MapFrom(HDon => 0); })
            .ForMember(e => e.AmountNoTax5, act => { act.MapFrom(HDon => 0); })
            .ForMember(e => e.AmountTax5, act => { act.MapFrom(HDon => 0); })
            .ForMember(e => e.AmountNoTax8, act => { act.MapFrom(HDon => 0); })
            .ForMember(e => e.AmountTax8, act => { act.MapFrom(HDon => 0); })
            .ForMember(e => e.AmountNoTax10, act => { act.MapFrom(HDon => 0); })
            .ForMember(e => e.AmountTax10, act => { act.MapFrom(HDon => 0); })
            .ForMember(e => e.PaymentTerm, act => { act.MapFrom(HDon => (HDon.DLHDon.TTChung.HTTToan == "1") ? "TM" : (HDon.DLHDon.TTChung.HTTToan == "2") ? "CK" : (HDon.DLHDon.TTChung.HTTToan == "3") ? "TM/CK" : (HDon.DLHDon.TTChung.HTTToan == "5") ? "KTT" : HDon.DLHDon.TTChung.HTTToan.ToString()); })
            .ForMember(e => e.TotalMoneyNoTax, act => { act.MapFrom(HDon => RevertMoney(HDon.DLHDon.NDHDon.TToan.TgTCThue)); })
            .ForMember(e => e.MoneyTax, act => { act.MapFrom(HDon => RevertMoney(HDon.DLHDon.NDHDon.TToan.TgTThue)); })           
            .ForMember(e => e.TotalMoney, act => { act.MapFrom(HDon => RevertMoney(HDon.DLHDon.NDHDon.TToan.TgTTTBSo)); })
            .ForMember(e => e.TextTotalMoney, act => { act.MapFrom(HDon => HDon.DLHDon.NDHDon.TToan.TgTTTBChu); })
            )
           .CreateMapper().Map<HDon, InvoiceModel>(InObj);
        }
    }
}
