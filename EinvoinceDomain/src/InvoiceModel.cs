/*
 * Holds the data for one invoice as a flat set of auto-properties, with its line items in Details,
 * tax and fee entries in InvoiceTaxFee, and two nested objects. The constructor only sets Type to
 * 1; every other member keeps its default, so the lists and nested objects start as null and must
 * be assigned before use. Clone makes a shallow copy, so a copy and its source share the same
 * lists and nested objects. Totals, per-suffix amounts and display strings are stored side by
 * side, and nothing in the class derives one from another.
 */
using System;
using System.Collections.Generic;

namespace Einvoince.Domain
{
    public class InvoiceModel
    {

        public long Id { get; set; }
        public int NoticeissuedId { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value reads as 0 and cannot be told apart from a real 0.
        /// </summary>
        public int InvoiceNumber { get; set; }
        /// <summary>
        /// DateTime is a value type, so left unset it holds DateTime.MinValue rather than null,
        /// unlike DateofSign and the other nullable dates below.
        /// </summary>
        public DateTime DateofInvoice { get; set; }
        public string MoneyCode { get; set; }
        /// <summary>
        /// Defaults to 0 if never assigned, so any product with it comes out as 0 until a value is
        /// set.
        /// </summary>
        public decimal ExchangeRate { get; set; }
        public string CompanyName { get; set; }
        public string CompanyTaxcode { get; set; }
        public string CompanyAdd { get; set; }
        public string Email { get; set; }
        public string ContractName { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string AccBank { get; set; }
        public string Bank { get; set; }
        public string PaymentTerm { get; set; }
        public string PaymentTermXMLName { get; set; }
        public string PaymentType { get; set; }
        public decimal TotalMoneyNoTax { get; set; }
        public decimal MoneyWithoutTax { get; set; }
        /// <summary>
        /// Tax is a whole-number int while TaxValue is a nullable decimal; both exist and are set
        /// independently.
        /// </summary>
        public int Tax { get; set; }
        public decimal? TaxValue { get; set; }

        public decimal MoneyTax { get; set; }

        public decimal TotalMoney { get; set; }

        public string TextTotalMoney { get; set; }

        public DateTime? DateofSign { get; set; }
        public string IvoiceCode { get; set; }
        public long? IvoiceAdjustedId { get; set; }
        public int? IsAdjusted { get; set; }
        public DateTime? AdjustedDate { get; set; }
        public int? IsConvert { get; set; }
        public DateTime? ConvertDate { get; set; }
        public string UrlInvoiceDelete { get; set; }
        public string ContentInvoiceDelete { get; set; }
        public string IvoiceUrl { get; set; }
        public int CustomerID { get; set; }
        public int Status { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public string SignXmlFile { get; set; }

        /// <summary>
        /// The AmountNoTax* and Amount* groups carry suffixes 0, 5, 8 and 10 plus the KKKNT
        /// variants, while AmountTax* has only 5, 8 and 10. Each is an independent field, so
        /// keeping a group consistent with MoneyTax and TotalMoney is up to the code that fills it.
        /// </summary>
        public decimal AmountNoTax { get; set; }
        public decimal AmountNoTaxKKKNT { get; set; }

        public decimal AmountNoTax0 { get; set; }
        public decimal AmountNoTax5 { get; set; }
        public decimal AmountNoTax8 { get; set; }
        public decimal AmountNoTax10 { get; set; }

        public decimal AmountTax5 { get; set; }

        public decimal AmountTax8 { get; set; }
        public decimal AmountTax10 { get; set; }
        public decimal AmountNo { get; set; }
        public decimal AmountKKKNT { get; set; }

        public decimal Amount0 { get; set; }
        public decimal Amount5 { get; set; }

        public decimal Amount8 { get; set; }
        public decimal Amount10 { get; set; }
        public decimal OtherTax { get; set; }
        public decimal OtherCharges { get; set; }

        public int? BranchId { get; set; }
        public string GuideId { get; set; }
        public string GuideCode { get; set; }
        public string Notes { get; set; }
        public string UrlAdjustedInvoice { get; set; }

        public string SignXmlFileBuy { get; set; }
        public DateTime? SignBuyDate { get; set; }
        public string SignBuyBy { get; set; }
        public long? IvoiceChangeId { get; set; }
        public int? IsChange { get; set; }
        public DateTime? ChangeDate { get; set; }
        /// <summary>
        /// ServiceCharge, ServiceAmountTax and TotalServiceAmount are separate stored values; none
        /// is computed here from ServiceCharge and ServiceTax.
        /// </summary>
        public decimal ServiceCharge { get; set; }
        public int ServiceTax { get; set; }
        public decimal ServiceAmountTax { get; set; }
        public decimal TotalServiceAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal AuthorisedCollection { get; set; }
        /// <summary>
        /// Discount figures come in pairs, a value and an After value per suffix, and all are
        /// nullable, so null is distinct from 0.
        /// </summary>
        public decimal? DiscountAmountNoTax { get; set; }
        public decimal? DiscountAmountNoTaxAfter { get; set; }
        public decimal? DiscountAmountTax0 { get; set; }
        public decimal? DiscountAmountTax0After { get; set; }
        public decimal? DiscountAmountTax5 { get; set; }
        public decimal? DiscountAmountTax5After { get; set; }
        public decimal? DiscountAmountTax8 { get; set; }
        public decimal? DiscountAmountTax8After { get; set; }
        public decimal? DiscountAmountTax10 { get; set; }
        public decimal? DiscountAmountTax10After { get; set; }
        public string TaxID { get; set; }
        public string TaxNumber { get; set; }
        public string ImgTaxQr { get; set; }
        public bool CQT { get; set; }
        public string Passport { get; set; }
        public string CompanyId { get; set; }
        public string Warehouse { get; set; }
        public string ReferenceNumber { get; set; }
        public string Duration { get; set; }
        public decimal? PhiBaoVeMoitruong { get; set; }
        public decimal? PhiDichVuMoiTruongRung { get; set; }
        public decimal? ThueTaiNguyenNuoc { get; set; }
        /// <summary>
        /// In each group the DauKy, CuoiKy and TieuThu values are double while DonGia and ThanhTien
        /// are decimal, so combining them needs an explicit cast. No member computes one of these
        /// from the others.
        /// </summary>
        public double? DauKySinhHoat { get; set; }
        public double? CuoiKySinhHoat { get; set; }
        public double? TieuThuSinhHoat { get; set; }
        public decimal? DonGiaSinhHoat { get; set; }
        public decimal? ThanhTienSinhHoat { get; set; }
        public double? DauKyHanhChanh { get; set; }
        public double? CuoiKyHanhChanh { get; set; }
        public double? TieuThuHanhChanh { get; set; }
        public decimal? DonGiaHanhChanh { get; set; }
        public decimal? ThanhTienHanhChanh { get; set; }
        public double? DauKyDichVu { get; set; }
        public double? CuoiKyDichVu { get; set; }
        public double? TieuThuDichVu { get; set; }
        public decimal? DonGiaDichVu { get; set; }
        public decimal? ThanhTienDichVu { get; set; }
        public string TextTotalMoneyEn { get; set; }
        public decimal Discount { get; set; }
        public decimal TotalMoneyAfterDiscount { get; set; }
        public decimal DeductTax { get; set; }
        public int CapMa { get; set; }
        /// <summary>
        /// StatusHD and DateStatusHD are nullable and kept apart from Status, which is a
        /// non-nullable int defaulting to 0.
        /// </summary>
        public int? StatusHD { get; set; }
        public DateTime? DateStatusHD { get; set; }
        public string MTLoi { get; set; }
        /// <summary>
        /// The Surcharge fields are nullable here, while RptInvoiceModel declares the same names as
        /// non-nullable, so copying between the two must handle null.
        /// </summary>
        public decimal? SurchargeFee { get; set; }
        public int? SurchargeTax { get; set; }
        public decimal? SurchargeAmountTax { get; set; }
        public decimal? SurchargeTotal { get; set; }
        public DateTime? ServiceDate { get; set; }
        public bool? CheckContactName { get; set; }
        public string DeliveryAdd { get; set; }
        public string CustomerCode { get; set; }
        public string PONo { get; set; }
        public string SystemNo { get; set; }
        public DateTime? Duedate { get; set; }
        public string SellerTaxCode { get; set; }
        public string SellerName { get; set; }
        public string SellerCompanyName { get; set; }
        public string SellerCompanyAddress { get; set; }
        public string SellerFax { get; set; }
        public string SellerPhoneNumber { get; set; }
        public string SellerEmail { get; set; }
        public string SellerWebsite { get; set; }
        public string SellerBank { get; set; }
        public string SellerAccBank { get; set; }
        public string SellerBranchName { get; set; }
        public string SellerBranchAdd { get; set; }
        public string SellerBranchTaxcode { get; set; }
        public DateTime? SentMailDate { get; set; }
        public string Symbol { get; set; }
        public string TemptCode { get; set; }
        public string Img { get; set; }
        public string Img2 { get; set; }
        public string Img3 { get; set; }
        public string LayoutName { get; set; }
        public int? InvoiceType { get; set; }
        public int? InvoiceTypeType { get; set; }
        public string InvoiceCode { get; set; }
        public int? RowInPage { get; set; }

        public string CreateByName { get; set; }
        public string ModifiedByName { get; set; }
        public DateTime? CancleDate { get; set; }

        public string ManeuverCommandNo { get; set; }

        public DateTime? ManeuverCommandDate { get; set; }

        public string ManeuverCommandDepartment { get; set; }

        public string ManeuverAbout { get; set; }



        public string TransporterName { get; set; }

        public string ContractNo { get; set; }

        public string ModesofTransport { get; set; }

        public string PlaceofExport { get; set; }

        public string PlaceofImport { get; set; }

        public string Supplier { get; set; }

        public DateTime? DateofExport { get; set; }

        public DateTime? DateofImport { get; set; }

        public string ContractName1 { get; set; }
        public string ContractName2 { get; set; }
        public string ContractName11 { get; set; }
        public string ContractName21 { get; set; }

        /// <summary>
        /// A nested object that is null on a new instance and shared rather than copied by Clone.
        /// </summary>
        public PubPropInvoiceModel PubPropInvoice { get; set; }

        public int Type { get; set; }
        public bool IsSent { get; set; }
        /// <summary>
        /// The constructor does not create this list, so it is null until assigned, and a clone
        /// refers to the same list object.
        /// </summary>
        public List<InvoiceDetailModel> Details { get; set; }

        /// <summary>
        /// Also null until assigned, and shared between a clone and its source.
        /// </summary>
        public ProcessOldCircularModel Process { get; set; }
        public string InvoiceMessageXML { get; set; }
        public string UrlReportInvoice { get; set; }

        public string ReceiverName { get; set; }

        public string DeliveryAddress { get; set; }

        public string strStatus { get; set; }

        public string ContentInvoiceExplanation { get; set; }
        public string strTotalAmount { get; set; }

        public int? KPTQuan { get; set; }
        public int? CMTMTTien { get; set; }
        public int? ExcludeSign { get; set; }

        public string MCCQT { get; set; }
        public decimal? TaxReduct { get; set; }
        /// <summary>
        /// Like Details, this is null on a new instance and shared by Clone.
        /// </summary>
        public List<InvoiceTaxFeeModel> InvoiceTaxFee { get; set; }
        public string SampleNote { get; set; }
        public string SampleDescription { get; set; }
        public decimal? TotalMoneyBeforeReduct { get; set; }
        public decimal? TotalReduct { get; set; }
        public long? RelatedExternalInvoiceId { get; set; }

        public string VehicleRegistrationPlate { get; set; }

        public InvoiceModel()
        {
            // A new instance starts with Type set to 1 rather than 0. An object initializer that
            // sets Type runs after this constructor, so its value replaces the 1.
            Type = 1;

        }
        /// <summary>
        /// Returns object, so callers must cast back to InvoiceModel. MemberwiseClone copies value
        /// fields and references, so numbers and strings end up independent, but Details,
        /// InvoiceTaxFee, PubPropInvoice and Process point at the same objects. For example, adding
        /// a line to the copy's Details also adds it to the source's list.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
