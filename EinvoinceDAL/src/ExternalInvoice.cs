/*
 * Header of an invoice record holding seller and buyer details, currency and exchange rate, money
 * totals, signature and file fields, and status flags. Its line items sit in the
 * ExternalInvoiceDetail collection. The line type carries an ExternalInvoiceId int and a back
 * reference to this class, so the header and lines can be walked both ways.
 */
namespace Einvoince.DAL
{
    using System;
    using System.Collections.Generic;
    
    public partial class ExternalInvoice
    {
        public ExternalInvoice()
        {
            // The line collection starts as an empty HashSet rather than null, so a new invoice
            // can take lines through Add at once and reports a count of zero.
            this.ExternalInvoiceDetail = new HashSet<ExternalInvoiceDetail>();
        }
    
        public int Id { get; set; }
        public Nullable<int> CustomerID { get; set; }
        public Nullable<System.DateTime> DateofInvoice { get; set; }
        public Nullable<System.DateTime> DateImport { get; set; }
        public Nullable<System.DateTime> SignedDate { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public Nullable<int> InvoiceNumber { get; set; }
        public string SellerCompanyName { get; set; }
        public string SellerTaxCode { get; set; }
        public string SellerCompanyAddress { get; set; }
        public string ContractName { get; set; }
        public string CompanyName { get; set; }
        public string CompanyTaxcode { get; set; }
        public string CompanyAdd { get; set; }
        public string PaymentTerm { get; set; }
        public string MoneyCode { get; set; }
        /// <summary>
        /// Rate and money fields are nullable decimals. In C# a lifted sum with null gives null, so
        /// 100m + null yields null, not 100m, and null must be handled apart from zero when totals
        /// are computed.
        /// </summary>
        public Nullable<decimal> ExchangeRate { get; set; }
        public Nullable<decimal> TotalMoneyNoTax { get; set; }
        public Nullable<decimal> MoneyTax { get; set; }
        public Nullable<decimal> TotalMoneyDiscount { get; set; }
        public Nullable<decimal> TotalMoneyAfterDiscount { get; set; }
        public Nullable<decimal> TotalMoney { get; set; }
        public string TextTotalMoney { get; set; }
        public string FileName { get; set; }
        public string Signature { get; set; }
        public string InvoiceUrl { get; set; }
        public string InvoiceCode { get; set; }
        public string Note { get; set; }
        public string InvoiceType { get; set; }
        public Nullable<int> StatusHD { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<decimal> TotalServiceAmount { get; set; }
        /// <summary>
        /// RelatedInvoiceId is a nullable long while this record's own Id is an int.
        /// </summary>
        public Nullable<long> RelatedInvoiceId { get; set; }
        /// <summary>
        /// IsDraft, StatusHD and Status are nullable ints, so a missing value is distinct from 0.
        /// </summary>
        public Nullable<int> IsDraft { get; set; }
        public string SignXmlFile { get; set; }
        public Nullable<int> SyncActionId { get; set; }
        public string TaxID { get; set; }
        public string SellerCompanyPhone { get; set; }
        public string SellerAccBank { get; set; }
        public string SellerBank { get; set; }
        public string BuyerContractName { get; set; }
        public string BuyerAccBank { get; set; }
        public string BuyerBank { get; set; }
        public string SBKe { get; set; }
        public Nullable<System.DateTime> NBKe { get; set; }
    
        /// <summary>
        /// Virtual, so a derived type can override it. Replacing it through the setter drops the
        /// set made in the constructor.
        /// </summary>
        public virtual ICollection<ExternalInvoiceDetail> ExternalInvoiceDetail { get; set; }
    }
}
