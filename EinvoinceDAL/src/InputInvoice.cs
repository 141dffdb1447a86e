/*
 * Header of an invoice record with seller and buyer details, currency and rate, money totals,
 * signature and file fields, status flags and line items in InputInvoiceDetail. Its fields mostly
 * match ExternalInvoice, but it has no ContractName or TaxID and adds LookupPath, SupplierTaxcode
 * and OldId. Each line carries an InputInvoiceId int and a back reference here.
 */
namespace Einvoince.DAL
{
    using System;
    using System.Collections.Generic;
    
    public partial class InputInvoice
    {
        public InputInvoice()
        {
            // The line collection starts as an empty HashSet rather than null, so lines can be
            // added to a new invoice at once and the count starts at zero.
            this.InputInvoiceDetail = new HashSet<InputInvoiceDetail>();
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
        public string CompanyName { get; set; }
        public string CompanyTaxcode { get; set; }
        public string CompanyAdd { get; set; }
        public string PaymentTerm { get; set; }
        public string MoneyCode { get; set; }
        /// <summary>
        /// Rate and money fields are nullable decimals. A lifted sum with null gives null, so 50m +
        /// null yields null, and null must be handled apart from zero.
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
        public Nullable<long> RelatedInvoiceId { get; set; }
        public Nullable<int> IsDraft { get; set; }
        public string SignXmlFile { get; set; }
        public Nullable<int> SyncActionId { get; set; }
        /// <summary>
        /// LookupPath and SupplierTaxcode are plain strings that ExternalInvoice lacks.
        /// </summary>
        public string LookupPath { get; set; }
        public string SupplierTaxcode { get; set; }
        public string SellerCompanyPhone { get; set; }
        public string SellerAccBank { get; set; }
        public string SellerBank { get; set; }
        public string BuyerContractName { get; set; }
        public string BuyerAccBank { get; set; }
        public string BuyerBank { get; set; }
        public string SBKe { get; set; }
        public Nullable<System.DateTime> NBKe { get; set; }
        /// <summary>
        /// OldId is a nullable int, so rows without one read null rather than 0.
        /// </summary>
        public Nullable<int> OldId { get; set; }
    
        public virtual ICollection<InputInvoiceDetail> InputInvoiceDetail { get; set; }
    }
}
