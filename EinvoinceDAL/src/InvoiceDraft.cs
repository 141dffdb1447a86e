/*
 * Holds an invoice draft header as a mapped data record. It carries buyer and seller text, money
 * totals grouped by the suffixes 0, 5, 8 and 10, surcharge and discount figures, transport and
 * reference fields, and audit stamps. Its lines and tax-fee rows hang off the two collections, and
 * each of those rows points back through its own InvoiceDraft navigation. No value is derived
 * here: every total is whatever the caller stores, so the code that fills the draft must keep
 * header totals in step with its lines.
 */
namespace Einvoince.DAL
{
    using System;
    using System.Collections.Generic;
    
    public partial class InvoiceDraft
    {
        /// <summary>
        /// Starts both collections as empty HashSets, so a new draft can take lines and tax-fee
        /// rows at once without null checks. The public setters still let a loader replace them.
        /// </summary>
        public InvoiceDraft()
        {
            this.InvoiceDetailDraft = new HashSet<InvoiceDetailDraft>();
            this.InvoiceTaxFeeDraft = new HashSet<InvoiceTaxFeeDraft>();
        }
    
        /// <summary>
        /// A long key, matching the long InvoiceDraftId that each InvoiceDetailDraft carries.
        /// </summary>
        public long Id { get; set; }
        public int NoticeissuedId { get; set; }
        /// <summary>
        /// DateofInvoice is non-nullable, so a new draft holds DateTime.MinValue until a caller
        /// sets it.
        /// </summary>
        public System.DateTime DateofInvoice { get; set; }
        public string MoneyCode { get; set; }
        /// <summary>
        /// ExchangeRate is a non-nullable decimal and starts at 0 on a new object.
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
        public decimal TotalMoneyNoTax { get; set; }
        /// <summary>
        /// Tax is an int on the header too, while TaxValue further down is a nullable decimal;
        /// nothing here ties them together.
        /// </summary>
        public int Tax { get; set; }
        public decimal MoneyTax { get; set; }
        public decimal TotalMoney { get; set; }
        public string TextTotalMoney { get; set; }
        /// <summary>
        /// CustomerID is a required int (0 until set), while BranchId is nullable, so a draft may
        /// leave the branch empty but never the customer value.
        /// </summary>
        public int CustomerID { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        /// <summary>
        /// The amount fields come in groups keyed by the suffixes 0, 5 and 10, with 8 added further
        /// down, plus the unsuffixed AmountNoTax and AmountNo. All of them are non-nullable and
        /// start at 0.
        /// </summary>
        public decimal AmountNoTax { get; set; }
        public decimal AmountNoTax0 { get; set; }
        public decimal AmountNoTax5 { get; set; }
        public decimal AmountNoTax10 { get; set; }
        public decimal AmountTax5 { get; set; }
        public decimal AmountTax10 { get; set; }
        public decimal AmountNo { get; set; }
        public decimal Amount0 { get; set; }
        public decimal Amount5 { get; set; }
        public decimal Amount10 { get; set; }
        public decimal OtherTax { get; set; }
        public decimal OtherCharges { get; set; }
        public Nullable<int> BranchId { get; set; }
        public string Notes { get; set; }
        public decimal ServiceCharge { get; set; }
        /// <summary>
        /// ServiceTax is an int, while the service money fields around it are decimals.
        /// </summary>
        public int ServiceTax { get; set; }
        public decimal ServiceAmountTax { get; set; }
        public decimal TotalServiceAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal AuthorisedCollection { get; set; }
        public string CompanyId { get; set; }
        public string Warehouse { get; set; }
        public string ReferenceNumber { get; set; }
        public string Duration { get; set; }
        public string TextTotalMoneyEn { get; set; }
        /// <summary>
        /// Discount is a decimal here but a bool on each InvoiceDetailDraft, and this code does not
        /// link the two.
        /// </summary>
        public decimal Discount { get; set; }
        public decimal TotalMoneyAfterDiscount { get; set; }
        /// <summary>
        /// The template code, symbol, seller fields and the three Img strings are stored as text on
        /// the draft row itself, not reached through a navigation.
        /// </summary>
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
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
        public string Img { get; set; }
        public string Img2 { get; set; }
        public string Img3 { get; set; }
        public string SellerBranchName { get; set; }
        public string SellerBranchAdd { get; set; }
        public string SellerBranchTaxcode { get; set; }
        /// <summary>
        /// InvoiceType and InvoiceTypeType are nullable ints, so null is distinct from 0.
        /// </summary>
        public Nullable<int> InvoiceType { get; set; }
        public Nullable<int> InvoiceTypeType { get; set; }
        public string InvoiceCode { get; set; }
        public Nullable<int> RowInPage { get; set; }
        /// <summary>
        /// The DauKy, CuoiKy and TieuThu fields in the three groups below are nullable double,
        /// while DonGia and ThanhTien are nullable decimal, so any arithmetic between them needs an
        /// explicit cast.
        /// </summary>
        public Nullable<decimal> PhiBaoVeMoitruong { get; set; }
        public Nullable<decimal> PhiDichVuMoiTruongRung { get; set; }
        public Nullable<decimal> ThueTaiNguyenNuoc { get; set; }
        public Nullable<double> DauKySinhHoat { get; set; }
        public Nullable<double> CuoiKySinhHoat { get; set; }
        public Nullable<double> TieuThuSinhHoat { get; set; }
        public Nullable<decimal> DonGiaSinhHoat { get; set; }
        public Nullable<decimal> ThanhTienSinhHoat { get; set; }
        public Nullable<double> DauKyHanhChanh { get; set; }
        public Nullable<double> CuoiKyHanhChanh { get; set; }
        public Nullable<double> TieuThuHanhChanh { get; set; }
        public Nullable<decimal> DonGiaHanhChanh { get; set; }
        public Nullable<decimal> ThanhTienHanhChanh { get; set; }
        public Nullable<double> DauKyDichVu { get; set; }
        public Nullable<double> CuoiKyDichVu { get; set; }
        public Nullable<double> TieuThuDichVu { get; set; }
        public Nullable<decimal> DonGiaDichVu { get; set; }
        public Nullable<decimal> ThanhTienDichVu { get; set; }
        public string DeliveryAdd { get; set; }
        public string CustomerCode { get; set; }
        public string PONo { get; set; }
        public string SystemNo { get; set; }
        public Nullable<System.DateTime> Duedate { get; set; }
        public string ManeuverCommandNo { get; set; }
        public Nullable<System.DateTime> ManeuverCommandDate { get; set; }
        public string ManeuverCommandDepartment { get; set; }
        public string ManeuverAbout { get; set; }
        public string TransporterName { get; set; }
        public string ContractNo { get; set; }
        public string ModesofTransport { get; set; }
        public string PlaceofExport { get; set; }
        public string PlaceofImport { get; set; }
        public string Supplier { get; set; }
        public Nullable<System.DateTime> DateofExport { get; set; }
        public Nullable<System.DateTime> DateofImport { get; set; }
        public Nullable<System.DateTime> ServiceDate { get; set; }
        /// <summary>
        /// CheckContactName is a nullable bool, so it has three states: true, false and unset.
        /// </summary>
        public Nullable<bool> CheckContactName { get; set; }
        public Nullable<decimal> ServiceAmount { get; set; }
        /// <summary>
        /// SurchargeTax is a nullable int, while the other surcharge figures are nullable decimals.
        /// </summary>
        public Nullable<decimal> SurchargeFee { get; set; }
        public Nullable<int> SurchargeTax { get; set; }
        public Nullable<decimal> SurchargeAmountTax { get; set; }
        public Nullable<decimal> SurchargeTotal { get; set; }
        public string GuideId { get; set; }
        public string GuideCode { get; set; }
        /// <summary>
        /// Type is a string on the header but an int on InvoiceDetailDraft.
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Each discount figure is paired with an After twin, for NoTax and for the same suffixes
        /// as the amount groups. All of these are nullable, unlike the non-nullable amounts.
        /// </summary>
        public Nullable<decimal> DiscountAmountNoTax { get; set; }
        public Nullable<decimal> DiscountAmountNoTaxAfter { get; set; }
        public Nullable<decimal> DiscountAmountTax0 { get; set; }
        public Nullable<decimal> DiscountAmountTax0After { get; set; }
        public Nullable<decimal> DiscountAmountTax5 { get; set; }
        public Nullable<decimal> DiscountAmountTax5After { get; set; }
        public Nullable<decimal> DiscountAmountTax10 { get; set; }
        public Nullable<decimal> DiscountAmountTax10After { get; set; }
        /// <summary>
        /// The 8 group joins the earlier amount groups as non-nullable decimals, while its discount
        /// pair below stays nullable.
        /// </summary>
        public decimal AmountNoTax8 { get; set; }
        public decimal AmountTax8 { get; set; }
        public decimal Amount8 { get; set; }
        public Nullable<decimal> DiscountAmountTax8 { get; set; }
        public Nullable<decimal> DiscountAmountTax8After { get; set; }
        public Nullable<decimal> DeductTax { get; set; }
        public Nullable<decimal> AmountNoTaxKKKNT { get; set; }
        public Nullable<decimal> AmountKKKNT { get; set; }
        /// <summary>
        /// ContractName1, ContractName2, ContractName11 and ContractName21 are separate strings
        /// with no link to ContractName in this class.
        /// </summary>
        public string ContractName1 { get; set; }
        public string ContractName2 { get; set; }
        public string ContractName11 { get; set; }
        public string ContractName21 { get; set; }
        /// <summary>
        /// These reduction figures are nullable and are never computed here; TotalMoneyBeforeReduct
        /// and TotalReduct hold whatever the caller stores.
        /// </summary>
        public Nullable<decimal> TaxValue { get; set; }
        public Nullable<decimal> TaxReduct { get; set; }
        public Nullable<decimal> TotalMoneyBeforeReduct { get; set; }
        public Nullable<decimal> TotalReduct { get; set; }
        public string PaymentType { get; set; }
    
        public virtual ICollection<InvoiceDetailDraft> InvoiceDetailDraft { get; set; }
        /// <summary>
        /// InvoiceDraft1 and InvoiceDraft2 both point to the same type, and this class does not say
        /// which key each one follows.
        /// </summary>
        public virtual InvoiceDraft InvoiceDraft1 { get; set; }
        public virtual InvoiceDraft InvoiceDraft2 { get; set; }
        public virtual ICollection<InvoiceTaxFeeDraft> InvoiceTaxFeeDraft { get; set; }
    }
}
