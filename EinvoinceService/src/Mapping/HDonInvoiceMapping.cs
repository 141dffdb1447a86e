/*
 * Translates between the internal invoice model and the HDon API shape in both directions through
 * AutoMapper. A single Map override receives two configuration expressions, one from InvoiceModel
 * to HDon and one back, and fills each with explicit per-member rules. Each chain ends by ignoring
 * all other members, so a field added to either type stays unmapped until a rule names it here.
 * The forward rules write into the nested TTChung, TToan and NMua groups and into MCCQT. The
 * reverse rules read those same groups plus NBan. The two directions are not exact mirrors, so a
 * round trip can change or drop some values.
 */
using AutoMapper;
using Einvoince.Domain.API;
using Einvoince.Domain.API.Base;
using Einvoince.Domain.Enums;
using System;

namespace Einvoince.Service.Mapping
{
    /// <summary>
    /// Mapping profile that pairs Domain.InvoiceModel with Domain.API.HDon. It keeps no state of
    /// its own and contributes only the member rules set up in the Map override.
    /// </summary>
    public class HDonInvoiceMapping : MappingBase<Domain.InvoiceModel, Domain.API.HDon>
    {
        /// <summary>
        /// Both expressions arrive already created, so this method only configures them and builds
        /// nothing itself. The parameter reserveMapping carries the HDon-to-InvoiceModel direction.
        /// Fields that appear in only one chain: XML (from SignXmlFile) and MCCQT (from TaxID) are
        /// written forward but never read back. PaymentType (from TTChung.PTTToan) and the three
        /// seller fields from NBan are read back but never written forward. ManeuverAbout is
        /// configured twice in the reverse chain, and only the later rule takes effect, so the
        /// earlier plain DDVViec rule has no effect on the result.
        /// </summary>
        protected override void Map(IMappingExpression<Domain.InvoiceModel, Domain.API.HDon> mapping, IMappingExpression<Domain.API.HDon, Domain.InvoiceModel> reserveMapping)
        {
            // ForPath is used because every target here sits one level deep inside TTChung, TToan
            // or NMua, which ForMember cannot address. MSTCNhanh turns a null, empty or
            // whitespace-only SellerBranchTaxcode into null, so "   " becomes null rather than
            // blanks. TSuat keeps Tax only when it is one of GIAM, KHAC, KCT, T0, T5, T8 or T10
            // and otherwise becomes -5. NMua.DChi takes PlaceofImport instead of CompanyAdd only
            // when InvoiceType is Import4 and PlaceofImport is not blank; an Import4 invoice with
            // an empty PlaceofImport still gets CompanyAdd.
            mapping.ForPath(e => e.TTChung.KHMSHDon, act => act.MapFrom(invoice => invoice.TemptCode))
                .ForPath(e => e.TTChung.KHHDon, act => act.MapFrom(invoice => invoice.Symbol))
                .ForPath(e => e.TTChung.SHDon, act => act.MapFrom(invoice => invoice.InvoiceNumber))
                .ForPath(e => e.TTChung.NLap, act => act.MapFrom(invoice => invoice.DateofInvoice))
                .ForPath(e => e.TTChung.DVTTe, act => act.MapFrom(invoice => invoice.MoneyCode))
                .ForPath(e => e.TTChung.TGia, act => act.MapFrom(invoice => invoice.ExchangeRate))
                .ForPath(e => e.TTChung.HTTToan, act => act.MapFrom(invoice => invoice.PaymentTerm))
                .ForPath(e => e.TTChung.MBMat, act => act.MapFrom(invoice => invoice.GuideId))
                .ForPath(e => e.TTChung.MNBo, act => act.MapFrom(invoice => invoice.GuideCode))
                .ForPath(e => e.TTChung.MTCuu, act => act.MapFrom(invoice => invoice.IvoiceCode))
                .ForPath(e => e.TTChung.GChu, act => act.MapFrom(invoice => invoice.Notes))
                .ForPath(e => e.TTChung.XML, act => act.MapFrom(invoice => invoice.SignXmlFile))
                .ForPath(e => e.TTChung.MSTCNhanh, act => act.MapFrom(invoice => (!String.IsNullOrWhiteSpace(invoice.SellerBranchTaxcode) ? invoice.SellerBranchTaxcode : null)))
                .ForPath(e => e.TTChung.LDDSo, act => act.MapFrom(invoice => invoice.ManeuverCommandNo))
                .ForPath(e => e.TTChung.DDVViec, act => act.MapFrom(invoice => invoice.ManeuverAbout))
                .ForPath(e => e.TTChung.NDDong, act => act.MapFrom(invoice => invoice.ManeuverCommandDate))
                .ForPath(e => e.TTChung.BPDDong, act => act.MapFrom(invoice => invoice.ManeuverCommandDepartment))
                .ForPath(e => e.TTChung.KXuat, act => act.MapFrom(invoice => invoice.PlaceofExport))
                .ForPath(e => e.TTChung.KNhap, act => act.MapFrom(invoice => invoice.PlaceofImport))
                .ForPath(e => e.TTChung.NXuat, act => act.MapFrom(invoice => invoice.DateofExport))
                .ForPath(e => e.TTChung.NNhap, act => act.MapFrom(invoice => invoice.DateofImport))
                .ForPath(e => e.TTChung.TNVChuyen, act => act.MapFrom(invoice => invoice.TransporterName))
                .ForPath(e => e.TTChung.PTVChuyen, act => act.MapFrom(invoice => invoice.ModesofTransport))
                .ForPath(e => e.TTChung.HDSo, act => act.MapFrom(invoice => invoice.ContractNo))
                .ForPath(e => e.TTChung.HDGiua, act => act.MapFrom(invoice => invoice.ContractName1))
                .ForPath(e => e.TTChung.HDVa, act => act.MapFrom(invoice => invoice.ContractName2))
                .ForPath(e => e.TTChung.NNCap, act => act.MapFrom(invoice => invoice.Supplier))
                .ForPath(e => e.TTChung.SPCon, act => { 
                    // The condition tests the destination object, not the source, so SPCon is
                    // written only when the HDon being mapped into already holds a non-null SPCon.
                    // When AutoMapper builds a fresh HDon, or the target's SPCon is null, SPCon is
                    // left as it was.
                    act.Condition(api => api.Destination.TTChung.SPCon != null);
                    // The source is ManeuverAbout, the same value DDVViec receives, so whenever
                    // the condition passes, SPCon and DDVViec end up equal. The reverse chain then
                    // prefers SPCon over DDVViec when rebuilding ManeuverAbout.
                    act.MapFrom(invoice => invoice.ManeuverAbout); })

                
                .ForPath(e => e.TToan.TSuat, act => { act.MapFrom(invoice => invoice.Tax != TaxMonneyType.GIAM && invoice.Tax != TaxMonneyType.KHAC && invoice.Tax != TaxMonneyType.KCT &&
                        invoice.Tax != TaxMonneyType.T0 && invoice.Tax !=  TaxMonneyType.T5 &&
                        invoice.Tax != TaxMonneyType.T8 && invoice.Tax != TaxMonneyType.T10  ? -5 : invoice.Tax); })
                .ForPath(e => e.TToan.TgTThue, act => act.MapFrom(invoice => invoice.MoneyTax))
                .ForPath(e => e.TToan.TgTCThue, act => act.MapFrom(invoice => invoice.TotalMoneyNoTax))
                .ForPath(e => e.TToan.TTCKTMai, act => act.MapFrom(invoice => invoice.Discount))
                .ForPath(e => e.TToan.TgTTTBSo, act => act.MapFrom(invoice => invoice.TotalMoney))
                .ForPath(e => e.TToan.TgTTTBChu, act => act.MapFrom(invoice => invoice.TextTotalMoney))
                .ForPath(e => e.TToan.TgTTTKKKNThue, act => act.MapFrom(invoice => invoice.AmountNoTaxKKKNT))
                .ForPath(e => e.TToan.TgTSKKKNThue, act => act.MapFrom(invoice => invoice.AmountKKKNT))
                .ForPath(e => e.TToan.TgTTTKCThue, act => act.MapFrom(invoice => invoice.AmountNoTax))
                .ForPath(e => e.TToan.TgTSKCThue, act => act.MapFrom(invoice => invoice.AmountNo))
                .ForPath(e => e.TToan.TgTTTThue0, act => act.MapFrom(invoice => invoice.AmountNoTax0))
                .ForPath(e => e.TToan.TgTSTCThue0, act => act.MapFrom(invoice => invoice.Amount0))
                .ForPath(e => e.TToan.TgTTTThue5, act => act.MapFrom(invoice => invoice.AmountNoTax5))
                .ForPath(e => e.TToan.TgTThue5, act => act.MapFrom(invoice => invoice.AmountTax5))
                .ForPath(e => e.TToan.TgTSTCThue5, act => act.MapFrom(invoice => invoice.Amount5))
                .ForPath(e => e.TToan.TgTTTThue8, act => act.MapFrom(invoice => invoice.AmountNoTax8))
                .ForPath(e => e.TToan.TgTThue8, act => act.MapFrom(invoice => invoice.AmountTax8))
                .ForPath(e => e.TToan.TgTSTCThue8, act => act.MapFrom(invoice => invoice.Amount8))
                .ForPath(e => e.TToan.TgTTTThue10, act => act.MapFrom(invoice => invoice.AmountNoTax10))
                .ForPath(e => e.TToan.TgTThue10, act => act.MapFrom(invoice => invoice.AmountTax10))
                .ForPath(e => e.TToan.TgTSTCThue10, act => act.MapFrom(invoice => invoice.Amount10))
                .ForPath(e => e.NMua.Ten, act => act.MapFrom(invoice => invoice.CompanyName))
                .ForPath(e => e.NMua.MST, act => act.MapFrom(invoice => invoice.CompanyTaxcode))
                .ForPath(e => e.NMua.DChi, act => act.MapFrom(invoice => invoice.InvoiceType == InvoiceTypeInput.Import4 && !String.IsNullOrWhiteSpace(invoice.PlaceofImport) ? invoice.PlaceofImport : invoice.CompanyAdd))
                .ForPath(e => e.NMua.SDThoai, act => act.MapFrom(invoice => invoice.Phone))
                .ForPath(e => e.NMua.DCTDTu, act => act.MapFrom(invoice => invoice.Email))

                .ForPath(e => e.NMua.STKNHang, act => act.MapFrom(invoice => invoice.AccBank))
                .ForPath(e => e.NMua.TNHang, act => act.MapFrom(invoice => invoice.Bank))
                .ForPath(e => e.NMua.HVTNMHang, act => act.MapFrom(invoice => invoice.ContractName))
                .ForPath(e => e.NMua.CMND, act => act.MapFrom(invoice =>  invoice.Passport))

                .ForPath(e => e.NMua.BSPTien, act => act.MapFrom(invoice => invoice.VehicleRegistrationPlate))
                .ForPath(e => e.MCCQT, act => act.MapFrom(invoice => invoice.TaxID))
                .ForAllOtherMembers(act => act.Ignore());

            // Tax keeps TSuat only when it is -2, -1, 0, 5, 8 or 10; any other rate, such as 7,
            // becomes -5. TaxValue uses the raw TSuat rather than that substitute. For -2 it
            // returns TgTThue. For a rate of 0 or more it returns TSuat/100 times TgTCThue,
            // computed in decimal, so TSuat 10 with TgTCThue 1,000,000 gives 100,000 and TSuat 7
            // gives 70,000. For any other negative rate it returns null. ManeuverAbout finally
            // comes from SPCon when SPCon is not blank, and otherwise from DDVViec. CompanyAdd
            // copies NMua.DChi directly, so an Import4 place of import written forward comes back
            // as the company address.
            reserveMapping.ForMember(e => e.TemptCode, act => act.MapFrom(s => s.TTChung.KHMSHDon))
                .ForMember(e => e.Symbol, act => act.MapFrom(s => s.TTChung.KHHDon))
                .ForMember(e => e.InvoiceNumber, act => act.MapFrom(s => s.TTChung.SHDon))
                .ForMember(e => e.DateofInvoice, act => act.MapFrom(s => s.TTChung.NLap))
                .ForMember(e => e.MoneyCode, act => act.MapFrom(s => s.TTChung.DVTTe))
                .ForMember(e => e.ExchangeRate, act => act.MapFrom(s => s.TTChung.TGia))
                .ForMember(e => e.PaymentTerm, act => act.MapFrom(s => s.TTChung.HTTToan))
                .ForMember(e => e.PaymentType, act => act.MapFrom(s => s.TTChung.PTTToan))
                .ForPath(e => e.GuideId, act => act.MapFrom(invoice => invoice.TTChung.MBMat))
                .ForPath(e => e.GuideCode, act => act.MapFrom(invoice => invoice.TTChung.MNBo))
                .ForPath(e => e.IvoiceCode, act => act.MapFrom(invoice => invoice.TTChung.MTCuu))
                .ForPath(e => e.Notes, act => act.MapFrom(invoice => invoice.TTChung.GChu))

                .ForMember(e => e.Tax, act => act.MapFrom(invoice => (invoice.TToan.TSuat != -2 && invoice.TToan.TSuat != -1 && invoice.TToan.TSuat != 0 &&
                        invoice.TToan.TSuat != 5 && invoice.TToan.TSuat != 8 && invoice.TToan.TSuat != 10 ? -5 : invoice.TToan.TSuat) ))
                .ForMember(d => d.TaxValue, act => act.MapFrom(s => s.TToan.TSuat == -2 ? (decimal?)s.TToan.TgTThue : (s.TToan.TSuat >= 0 ? (decimal?)(s.TToan.TSuat == -2 ? s.TToan.TgTThue : ((decimal)s.TToan.TSuat / 100) * s.TToan.TgTCThue) : null)))
                .ForMember(e => e.MoneyTax, act => act.MapFrom(invoice => invoice.TToan.TgTThue))
                .ForMember(e => e.TotalMoneyNoTax, act => act.MapFrom(invoice => invoice.TToan.TgTCThue))
                .ForMember(e => e.Discount, act => act.MapFrom(invoice => invoice.TToan.TTCKTMai))
                .ForMember(e => e.TotalMoney, act => act.MapFrom(invoice => invoice.TToan.TgTTTBSo))
                .ForMember(e => e.TextTotalMoney, act => act.MapFrom(invoice => invoice.TToan.TgTTTBChu))
                .ForMember(e => e.AmountNoTaxKKKNT, act => act.MapFrom(invoice => invoice.TToan.TgTTTKKKNThue))
                .ForMember(e => e.AmountKKKNT, act => act.MapFrom(invoice => invoice.TToan.TgTSKKKNThue))
                .ForMember(e => e.AmountNoTax, act => act.MapFrom(invoice => invoice.TToan.TgTTTKCThue))
                .ForMember(e => e.AmountNo, act => act.MapFrom(invoice => invoice.TToan.TgTSKCThue))
                .ForMember(e => e.AmountNoTax0, act => act.MapFrom(invoice => invoice.TToan.TgTTTThue0))
                .ForMember(e => e.Amount0, act => act.MapFrom(invoice => invoice.TToan.TgTSTCThue0))
                .ForMember(e => e.AmountNoTax5, act => act.MapFrom(invoice => invoice.TToan.TgTTTThue5))
                .ForMember(e => e.AmountTax5, act => act.MapFrom(invoice => invoice.TToan.TgTThue5))
                .ForMember(e => e.Amount5, act => act.MapFrom(invoice => invoice.TToan.TgTSTCThue5))
                .ForMember(e => e.AmountNoTax8, act => act.MapFrom(invoice => invoice.TToan.TgTTTThue8))
                .ForMember(e => e.AmountTax8, act => act.MapFrom(invoice => invoice.TToan.TgTThue8))
                .ForMember(e => e.Amount8, act => act.MapFrom(invoice => invoice.TToan.TgTSTCThue8))
                .ForMember(e => e.AmountNoTax10, act => act.MapFrom(invoice => invoice.TToan.TgTTTThue10))
                .ForMember(e => e.AmountTax10, act => act.MapFrom(invoice => invoice.TToan.TgTThue10))
                .ForMember(e => e.Amount10, act => act.MapFrom(invoice => invoice.TToan.TgTSTCThue10))
                .ForMember(e => e.CompanyName, act => act.MapFrom(invoice => invoice.NMua.Ten))
                .ForMember(e => e.CompanyTaxcode, act => act.MapFrom(invoice => invoice.NMua.MST))
                .ForMember(e => e.CompanyAdd, act => act.MapFrom(invoice => invoice.NMua.DChi))
                .ForMember(e => e.Phone, act => act.MapFrom(invoice => invoice.NMua.SDThoai))
                .ForMember(e => e.Email, act => act.MapFrom(invoice => invoice.NMua.DCTDTu))
                .ForMember(e => e.SellerBranchTaxcode, act => act.MapFrom(invoice => invoice.TTChung.MSTCNhanh))
                .ForMember(e => e.SellerCompanyName, act => act.MapFrom(invoice => invoice.NBan.Ten))
                .ForMember(e => e.SellerCompanyAddress, act => act.MapFrom(invoice => invoice.NBan.DChi))
                .ForMember(e => e.SellerTaxCode, act => act.MapFrom(invoice => invoice.NBan.MST))
                .ForMember(e => e.ManeuverCommandNo, act => act.MapFrom(h => h.TTChung.LDDSo))
                .ForMember(e => e.ManeuverAbout, act => act.MapFrom(h => h.TTChung.DDVViec))
                .ForMember(e => e.ManeuverAbout, act => act.MapFrom(h => String.IsNullOrWhiteSpace(h.TTChung.SPCon) ? h.TTChung.DDVViec : h.TTChung.SPCon))
                .ForMember(e => e.ManeuverCommandDate, act => act.MapFrom(h => h.TTChung.NDDong))
                .ForMember(e => e.ManeuverCommandDepartment, act => act.MapFrom(h => h.TTChung.BPDDong))
                .ForMember(e => e.PlaceofExport, act => act.MapFrom(h => h.TTChung.KXuat))
                .ForMember(e => e.PlaceofImport, act => act.MapFrom(h => h.TTChung.KNhap))
                .ForMember(e => e.DateofExport, act => act.MapFrom(h => h.TTChung.NXuat))
                .ForMember(e => e.DateofImport, act => act.MapFrom(h => h.TTChung.NNhap))
                .ForMember(e => e.TransporterName, act => act.MapFrom(h => h.TTChung.TNVChuyen))
                .ForMember(e => e.ModesofTransport, act => act.MapFrom(h => h.TTChung.PTVChuyen))
                .ForMember(e => e.ContractNo, act => act.MapFrom(h => h.TTChung.HDSo))
                .ForMember(e => e.ContractName1, act => act.MapFrom(h => h.TTChung.HDGiua))
                .ForMember(e => e.ContractName2, act => act.MapFrom(h => h.TTChung.HDVa))
                .ForMember(e => e.Supplier, act => act.MapFrom(h => h.TTChung.NNCap))

                .ForMember(e => e.AccBank, act => act.MapFrom(s => s.NMua.STKNHang))
                .ForMember(e => e.Bank, act => act.MapFrom(s => s.NMua.TNHang))
                .ForMember(e => e.ContractName, act => act.MapFrom(s => s.NMua.HVTNMHang))
                .ForMember(e => e.Passport, act => act.MapFrom(s => s.NMua.CMND))
                .ForMember(e => e.VehicleRegistrationPlate, act => act.MapFrom(s => s.NMua.BSPTien))
                .ForAllOtherMembers(act => act.Ignore());
        }
    }
}
