/*
 * Models one row of invoice data as a plain Entity Framework entity. It holds the same header,
 * buyer, seller, amount, discount and status columns as tblIvoice, plus a virtual navigation to a
 * tblCustomer, but it has no line items or extension records. Nothing here computes or checks
 * values: every total, flag and date stays exactly as callers set it, so keeping the amounts
 * consistent is up to the caller. Moving data between this class and tblIvoice is done field by
 * field. Two gaps matter when doing so: tblIvoice has five more columns with no counterpart here,
 * and Amount8 is nullable here but not there.
 */
using System;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class tblInvoiceDeleted
    {
        #region Properties
        /// <summary>
        /// Id is a long, the same type as tblIvoice.Id, so an id read from one fits the other
        /// without a cast.
        /// </summary>
        public long Id { get; set; }
        public int NoticeissuedId { get; set; }
        public int InvoiceNumber { get; set; }
        /// <summary>
        /// DateofInvoice is a non-nullable DateTime, so a row built without setting it carries
        /// default(DateTime) rather than null. The optional dates below use
        /// Nullable&lt;DateTime&gt; instead.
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
        /// Tax, ServiceTax and CapMa are ints while the amounts are decimals. Assigning a decimal
        /// to one of them needs an explicit cast that drops the fraction; for example, (int)8.5m
        /// gives 8.
        /// </summary>
        public int Tax { get; set; }
        public decimal MoneyTax { get; set; }
        public decimal TotalMoney { get; set; }
        public string TextTotalMoney { get; set; }
        public Nullable<System.DateTime> DateofSign { get; set; }
        public string IvoiceCode { get; set; }
        public Nullable<long> IvoiceAdjustedId { get; set; }
        /// <summary>
        /// IsAdjusted, IsConvert and IsChange are nullable ints, not bools, so null, 0 and any
        /// other number are distinct states. A test such as IsAdjusted == 1 is false when the value
        /// is null.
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
        /// The AmountNoTax, AmountTax and Amount groups use the suffixes 0, 5, 8 and 10. All are
        /// non-nullable decimals except Amount8. There is an AmountNoTax0 and an Amount0 but no
        /// AmountTax0.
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
        /// The DiscountAmount fields are nullable decimals, unlike Discount and
        /// TotalMoneyAfterDiscount above, so readers must handle null; for example,
        /// GetValueOrDefault() yields 0m.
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
        /// CQT, IsTH, IsSS and IsSent are plain bools. They default to false and, unlike the
        /// nullable int flags, cannot record an unset state.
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
        /// Amount8 is Nullable&lt;decimal&gt; here but decimal in tblIvoice. Copying from tblIvoice
        /// converts implicitly, while copying back needs GetValueOrDefault() or a cast that throws
        /// when the value is null.
        /// </summary>
        public Nullable<decimal> Amount8 { get; set; }
        public Nullable<decimal> DiscountAmountTax8 { get; set; }
        public Nullable<decimal> DiscountAmountTax8After { get; set; }
        public string PaymentType { get; set; }
        public Nullable<System.DateTime> ExplanationDate { get; set; }
        public string UrlReportInvoice { get; set; }
        public string ContentInvoiceExplanation { get; set; }
        public string ReceiverName { get; set; }
        public string DeliveryAddress { get; set; }
        public Nullable<int> KPTQuan { get; set; }
        public Nullable<decimal> AmountKKKNT { get; set; }
        public Nullable<decimal> AmountTaxKKKNT { get; set; }
        public Nullable<decimal> AmountNoTaxKKKNT { get; set; }
        public Nullable<int> CMTMTTien { get; set; }
        public Nullable<int> ExcludeSign { get; set; }
        public string MCCQT { get; set; }
        /// <summary>
        /// TaxValue is the last column this class shares with tblIvoice. The reduction totals,
        /// related external invoice id and vehicle plate that follow it there have no matching
        /// property here.
        /// </summary>
        public Nullable<decimal> TaxValue { get; set; }
                #endregion
                #region Sửa add To list
        /// <summary>
        /// Virtual, so Entity Framework can override it in a lazy-loading proxy when that is
        /// enabled; otherwise it stays null until loaded with Include or an explicit load. This is
        /// the class's only navigation.
        /// </summary>
        public virtual tblCustomer tblCustomer { get; set; }
        #endregion
    }
}
