/*
 * Defines the main invoice entity for Entity Framework. It is one row of header data (buyer,
 * seller, amounts, discounts, dates, status flags, and file and image references) plus navigations
 * to the records that hang off it. Four navigations are collections, created empty by the
 * constructor, and eight are single references that start null. tblInvoiceElectric,
 * tblInvoiceMost, tblInvoicePridaTo and tblInvoiceXKKVCBN each point back through their own
 * tblIvoice property, while per-line extensions attach to tblIvoiceDetail instead. No value is
 * derived or validated here; totals stay whatever callers assign.
 */
using System;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using System.Collections.Generic;
namespace Einvoince.DAL
{
    public class tblIvoice
    {
        #region Properties
        /// <summary>
        /// Starts each collection navigation as an empty HashSet, so a new invoice can take child
        /// records through Add without a null check. The single-reference navigations are left
        /// null.
        /// </summary>
        public tblIvoice()
        {
            this.Declaration300Detail = new HashSet<Declaration300Detail>();
            this.HistorySendEmaill = new HashSet<HistorySendEmaill>();
            this.tblIvoiceDetail = new HashSet<tblIvoiceDetail>();
            this.InvoiceTaxFee = new HashSet<InvoiceTaxFee>();
        }

        /// <summary>
        /// Long key type. IvoiceAdjustedId, IvoiceChangeId and RelatedExternalInvoiceId below, and
        /// InvoiceId and ReplaceInvoiceId in tblInvoiceReplace, are longs too, so they compare with
        /// it without conversion.
        /// </summary>
        public long Id { get; set; }
        public int NoticeissuedId { get; set; }
        public int InvoiceNumber { get; set; }
        /// <summary>
        /// Non-nullable, so an invoice built without setting it keeps default(DateTime) rather than
        /// null.
        /// </summary>
        public System.DateTime DateofInvoice { get; set; }
        public string MoneyCode { get; set; }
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
        /// Tax is an int while MoneyTax and the totals are decimals. Assigning a decimal here needs
        /// an explicit cast that drops the fraction; for example, (int)8.5m gives 8.
        /// </summary>
        public int Tax { get; set; }
        public decimal MoneyTax { get; set; }
        public decimal TotalMoney { get; set; }
        public string TextTotalMoney { get; set; }
        /// <summary>
        /// DateofSign and the other Nullable&lt;DateTime&gt; fields stay null until set. Check
        /// HasValue before reading .Value, which throws InvalidOperationException on null.
        /// </summary>
        public Nullable<System.DateTime> DateofSign { get; set; }
        public string IvoiceCode { get; set; }
        public Nullable<long> IvoiceAdjustedId { get; set; }
        /// <summary>
        /// IsAdjusted, IsConvert and IsChange are nullable ints, not bools, so null, 0 and other
        /// numbers are distinct states; IsAdjusted == 1 is false when it is null.
        /// </summary>
        public Nullable<int> IsAdjusted { get; set; }
        public Nullable<System.DateTime> AdjustedDate { get; set; }
        public Nullable<int> IsConvert { get; set; }
        public Nullable<System.DateTime> ConvertDate { get; set; }
        public string UrlInvoiceDelete { get; set; }
        public string ContentInvoiceDelete { get; set; }
        public string IvoiceUrl { get; set; }
        public int CustomerID { get; set; }
        public int Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string SignXmlFile { get; set; }
        /// <summary>
        /// The AmountNoTax, AmountTax and Amount groups use the suffixes 0, 5, 8 and 10. All of
        /// them here, including Amount8, are non-nullable decimals that default to 0m.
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
        public string GuideId { get; set; }
        public string GuideCode { get; set; }
        public string Notes { get; set; }
        public string UrlAdjustedInvoice { get; set; }
        public string SignXmlFileBuy { get; set; }
        public Nullable<System.DateTime> SignBuyDate { get; set; }
        public string SignBuyBy { get; set; }
        public Nullable<long> IvoiceChangeId { get; set; }
        public Nullable<int> IsChange { get; set; }
        public Nullable<System.DateTime> ChangeDate { get; set; }
        public decimal ServiceCharge { get; set; }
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
        public decimal Discount { get; set; }
        public decimal TotalMoneyAfterDiscount { get; set; }
        public Nullable<System.DateTime> SentMailDate { get; set; }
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
        public Nullable<int> InvoiceType { get; set; }
        public Nullable<int> InvoiceTypeType { get; set; }
        public string InvoiceCode { get; set; }
        public Nullable<int> RowInPage { get; set; }
        public string CreateByName { get; set; }
        public string ModifiedByName { get; set; }
        public Nullable<System.DateTime> CancleDate { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// The DiscountAmount fields are nullable, unlike Discount and TotalMoneyAfterDiscount.
        /// GetValueOrDefault() turns an unset one into 0m for arithmetic.
        /// </summary>
        public Nullable<decimal> DiscountAmountNoTax { get; set; }
        public Nullable<decimal> DiscountAmountNoTaxAfter { get; set; }
        public Nullable<decimal> DiscountAmountTax0 { get; set; }
        public Nullable<decimal> DiscountAmountTax0After { get; set; }
        public Nullable<decimal> DiscountAmountTax5 { get; set; }
        public Nullable<decimal> DiscountAmountTax5After { get; set; }
        public Nullable<decimal> DiscountAmountTax10 { get; set; }
        public Nullable<decimal> DiscountAmountTax10After { get; set; }
        public string TaxID { get; set; }
        public string TaxNumber { get; set; }
        public string ImgTaxQr { get; set; }
        /// <summary>
        /// CQT, IsTH, IsSS and IsSent are plain bools that default to false and cannot hold an
        /// unset state.
        /// </summary>
        public bool CQT { get; set; }
        public string Passport { get; set; }
        public Nullable<decimal> DeductTax { get; set; }
        public int CapMa { get; set; }
        public bool IsTH { get; set; }
        public bool IsSS { get; set; }
        public bool IsSent { get; set; }
        public Nullable<int> StatusHD { get; set; }
        public Nullable<System.DateTime> DateStatusHD { get; set; }
        public string MTLoi { get; set; }
        public decimal AmountNoTax8 { get; set; }
        public decimal AmountTax8 { get; set; }
        /// <summary>
        /// Amount8 is decimal here but Nullable&lt;decimal&gt; in tblInvoiceDeleted. Copying into
        /// that class converts implicitly, while copying back needs GetValueOrDefault() or a cast
        /// that throws on null.
        /// </summary>
        public decimal Amount8 { get; set; }
        public Nullable<decimal> DiscountAmountTax8 { get; set; }
        public Nullable<decimal> DiscountAmountTax8After { get; set; }
        public string PaymentType { get; set; }
        public string ContentInvoiceExplanation { get; set; }
        public Nullable<System.DateTime> ExplanationDate { get; set; }
        public string UrlReportInvoice { get; set; }
        public string ReceiverName { get; set; }
        public string DeliveryAddress { get; set; }
        public Nullable<int> KPTQuan { get; set; }
        public Nullable<decimal> AmountKKKNT { get; set; }
        public Nullable<decimal> AmountTaxKKKNT { get; set; }
        public Nullable<decimal> AmountNoTaxKKKNT { get; set; }
        public Nullable<int> CMTMTTien { get; set; }
        public Nullable<int> ExcludeSign { get; set; }
        public string MCCQT { get; set; }
        public Nullable<decimal> TaxValue { get; set; }
        /// <summary>
        /// TaxReduct through VehicleRegistrationPlate exist only in this class, so a field-by-field
        /// copy into tblInvoiceDeleted has no property to put them in.
        /// </summary>
        public Nullable<decimal> TaxReduct { get; set; }
        public Nullable<decimal> TotalMoneyBeforeReduct { get; set; }
        public Nullable<decimal> TotalReduct { get; set; }
        public Nullable<long> RelatedExternalInvoiceId { get; set; }
        public string VehicleRegistrationPlate { get; set; }
                #endregion
                #region Sửa add To list
        /// <summary>
        /// All navigations are virtual, so Entity Framework can override them in lazy-loading
        /// proxies when that is enabled. Otherwise references stay null and collections stay as the
        /// constructor left them until loaded with Include or an explicit load.
        /// </summary>
        public virtual ICollection<Declaration300Detail> Declaration300Detail { get; set; }
        public virtual DelegateInvoice DelegateInvoice { get; set; }
        public virtual ICollection<HistorySendEmaill> HistorySendEmaill { get; set; }
        public virtual InvoiceMessage InvoiceMessage { get; set; }
        public virtual PubPropInvoice PubPropInvoice { get; set; }
        /// <summary>
        /// These four extension records are single references, each with its own tblIvoice property
        /// pointing back to this invoice.
        /// </summary>
        public virtual tblInvoiceElectric tblInvoiceElectric { get; set; }
        public virtual tblInvoiceMost tblInvoiceMost { get; set; }
        public virtual tblInvoicePridaTo tblInvoicePridaTo { get; set; }
        public virtual tblInvoiceXKKVCBN tblInvoiceXKKVCBN { get; set; }
        /// <summary>
        /// Line items of the invoice. tblInvoiceDetailXKKVCBN and tblInvoicePridaToDetail attach to
        /// these lines, not to the invoice itself.
        /// </summary>
        public virtual ICollection<tblIvoiceDetail> tblIvoiceDetail { get; set; }
        public virtual ProcessOldCircular ProcessOldCircular { get; set; }
        public virtual ICollection<InvoiceTaxFee> InvoiceTaxFee { get; set; }
        #endregion
    }
}
