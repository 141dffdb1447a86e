/*
 * Snapshot row for logging an invoice: the function performed, the invoice's serial, number and
 * date, currency and rate, buyer details, totals, signing and adjustment or conversion state,
 * split amounts and the caller's IP address. Status, IsAdjusted and IsConvert are strings, so any
 * test of them is a text comparison.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblLogInvoice
    {
        public long Id { get; set; }
        public string Functions { get; set; }
        public string SerialNumber { get; set; }
        public string Taxcode { get; set; }
        public Nullable<int> NoticeissuedId { get; set; }
        public Nullable<int> InvoiceNumber { get; set; }
        public Nullable<System.DateTime> DateofInvoice { get; set; }
        public string MoneyCode { get; set; }
        /// <summary>
        /// Nullable, so code converting amounts with ExchangeRate must decide what a missing rate
        /// means.
        /// </summary>
        public Nullable<decimal> ExchangeRate { get; set; }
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
        public Nullable<decimal> TotalMoneyNoTax { get; set; }
        /// <summary>
        /// Tax is a nullable int while every amount beside it is decimal.
        /// </summary>
        public Nullable<int> Tax { get; set; }
        public Nullable<decimal> MoneyTax { get; set; }
        public Nullable<decimal> TotalMoney { get; set; }
        /// <summary>
        /// Stored as its own text next to TotalMoney, so the two can disagree if only one is
        /// updated.
        /// </summary>
        public string TextTotalMoney { get; set; }
        public Nullable<System.DateTime> DateofSign { get; set; }
        public string IvoiceCode { get; set; }
        public Nullable<long> IvoiceAdjustedId { get; set; }
        public string IsAdjusted { get; set; }
        public Nullable<System.DateTime> AdjustedDate { get; set; }
        public string IsConvert { get; set; }
        public Nullable<System.DateTime> ConvertDate { get; set; }
        public string UrlInvoiceDelete { get; set; }
        public string ContentInvoiceDelete { get; set; }
        public string IvoiceUrl { get; set; }
        public Nullable<int> CustomerID { get; set; }
        public string Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string SignXmlFile { get; set; }
        /// <summary>
        /// The suffixed fields keep amounts in one column per suffix; nothing here checks that they
        /// add up to TotalMoneyNoTax, MoneyTax or TotalMoney.
        /// </summary>
        public Nullable<decimal> AmountNoTax { get; set; }
        public Nullable<decimal> AmountNoTax0 { get; set; }
        public Nullable<decimal> AmountNoTax5 { get; set; }
        public Nullable<decimal> AmountNoTax10 { get; set; }
        public Nullable<decimal> AmountTax5 { get; set; }
        public Nullable<decimal> AmountTax10 { get; set; }
        public Nullable<decimal> AmountNo { get; set; }
        public Nullable<decimal> Amount0 { get; set; }
        public Nullable<decimal> Amount5 { get; set; }
        public Nullable<decimal> Amount10 { get; set; }
        public Nullable<decimal> OtherTax { get; set; }
        public Nullable<decimal> OtherCharges { get; set; }
        public Nullable<int> BranchId { get; set; }
        public string GuideId { get; set; }
        public string GuideCode { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Free text with no format check.
        /// </summary>
        public string IpAddress { get; set; }
    
        public tblLogInvoice()
        {
        }
    }
}
