/*
 * Holds an external invoice declared against EIV_External_Invoice, with Id as the identity primary
 * key. It covers template code, symbol and number, seller and buyer details, currency and exchange
 * rate, tax and total amounts, signature and signed XML, draft and status flags, and import
 * metadata. Its line items live in Details, a list of ExternalInvoiceDetailModel that the
 * constructor creates empty. strDateofInvoice and strSignedDate point ConvertData at their
 * DateTime? columns. Details, TotalResult and TotalPages carry no DataField.
 */
namespace Einvoince.Domain
{
    using Einvoince.Domain.EO;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    [Schema(Name = "EIV_External_Invoice", PrimaryKey = "Id", IsIdentity = true, AutoIDColumnName = "Id", Comment = "")]
    public partial class ExternalInvoiceModel
    {
        [DataField(ColumnName = "Id", DefaultValue = "", DbType = "Identity", IsPrimaryKey = true, Comment = "")]
        public int Id { get; set; }
        [DataField(ColumnName = "TemptCode", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string TemptCode { get; set; }
        [DataField(ColumnName = "Symbol", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string Symbol { get; set; }
        [DataField(ColumnName = "InvoiceNumber", DefaultValue = "", DbType = "int", Comment = "")]
        public int? InvoiceNumber { get; set; }
        /// <summary>
        /// DateofInvoice is nullable, and strDateofInvoice below names it through ConvertData, so
        /// renaming this column means changing that Name string as well.
        /// </summary>
        [DataField(ColumnName = "DateofInvoice", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? DateofInvoice { get; set; }
        [ConvertData(Name = "DateofInvoice")]
        public string strDateofInvoice { get; set; }
        [DataField(ColumnName = "SellerCompanyName", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string SellerCompanyName { get; set; }
        [DataField(ColumnName = "SellerTaxCode", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string SellerTaxCode { get; set; }
        [DataField(ColumnName = "SellerCompanyAddress", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string SellerCompanyAddress { get; set; }
        [DataField(ColumnName = "SellerCompanyPhone", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string SellerCompanyPhone { get; set; }
        [DataField(ColumnName = "SellerAccBank", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string SellerAccBank { get; set; }
        [DataField(ColumnName = "SellerBank", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string SellerBank { get; set; }
        [DataField(ColumnName = "BuyerContractName", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string BuyerContractName { get; set; }
        [DataField(ColumnName = "BuyerAccBank", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string BuyerAccBank { get; set; }
        [DataField(ColumnName = "BuyerBank", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string BuyerBank { get; set; }
        [DataField(ColumnName = "SBKe", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string SBKe { get; set; }
        [DataField(ColumnName = "NBKe", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? NBKe { get; set; }
        [DataField(ColumnName = "ContractName", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string ContractName { get; set; }
        [DataField(ColumnName = "CompanyName", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CompanyName { get; set; }
        [DataField(ColumnName = "CompanyTaxcode", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CompanyTaxcode { get; set; }
        [DataField(ColumnName = "CompanyAdd", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CompanyAdd { get; set; }
        [DataField(ColumnName = "PaymentTerm", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string PaymentTerm { get; set; }
        [DataField(ColumnName = "MoneyCode", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string MoneyCode { get; set; }
        /// <summary>
        /// ExchangeRate is stored with DbType money like the totals, so it shares their decimal
        /// type.
        /// </summary>
        [DataField(ColumnName = "ExchangeRate", DefaultValue = "", DbType = "money", Comment = "")]
        public decimal? ExchangeRate { get; set; }
        [DataField(ColumnName = "TotalMoneyNoTax", DefaultValue = "", DbType = "money", Comment = "")]
        public decimal? TotalMoneyNoTax { get; set; }
        /// <summary>
        /// Tax is an int? here, while each detail line holds its own Tax as decimal?.
        /// </summary>
        [DataField(ColumnName = "Tax", DefaultValue = "", DbType = "int", Comment = "")]
        public int? Tax { get; set; }
        [DataField(ColumnName = "MoneyTax", DefaultValue = "", DbType = "money", Comment = "")]
        public decimal? MoneyTax { get; set; }
        [DataField(ColumnName = "TotalMoney", DefaultValue = "", DbType = "money", Comment = "")]
        public decimal? TotalMoney { get; set; }
        /// <summary>
        /// TextTotalMoney is a separate string column that nothing in this class derives from
        /// TotalMoney, so the two stay consistent only if whoever sets them keeps them so.
        /// </summary>
        [DataField(ColumnName = "TextTotalMoney", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string TextTotalMoney { get; set; }
        /// <summary>
        /// The property and its column are spelled CustomerID with a capital D, unlike CustomerId
        /// on most other models here.
        /// </summary>
        [DataField(ColumnName = "CustomerID", DefaultValue = "", DbType = "int", Comment = "")]
        public int? CustomerID { get; set; }
        [DataField(ColumnName = "FileName", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string FileName { get; set; }
        [DataField(ColumnName = "SignedDate", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? SignedDate { get; set; }

        /// <summary>
        /// strSignedDate pairs with SignedDate the same way strDateofInvoice pairs with
        /// DateofInvoice.
        /// </summary>
        [ConvertData(Name = "SignedDate")]
        public string strSignedDate { get; set; }
        /// <summary>
        /// Signature, Note and SignXmlFile use nvarchar(max), while most string columns here
        /// declare plain nvarchar.
        /// </summary>
        [DataField(ColumnName = "Signature", DefaultValue = "", DbType = "nvarchar(max)", Comment = "")]
        public string Signature { get; set; }
        [DataField(ColumnName = "InvoiceUrl", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string InvoiceUrl { get; set; }
        [DataField(ColumnName = "InvoiceCode", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string InvoiceCode { get; set; }
        [DataField(ColumnName = "Note", DefaultValue = "", DbType = "nvarchar(max)", Comment = "")]
        public string Note { get; set; }
        [DataField(ColumnName = "InvoiceType", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string InvoiceType { get; set; }
        /// <summary>
        /// StatusHD and Status are two separate nullable int columns, and this class sets no
        /// relation between them.
        /// </summary>
        [DataField(ColumnName = "StatusHD", DefaultValue = "", DbType = "int", Comment = "")]
        public int? StatusHD { get; set; }
        [DataField(ColumnName = "Status", DefaultValue = "", DbType = "int", Comment = "")]
        public int? Status { get; set; }
        [DataField(ColumnName = "TotalServiceAmount", DefaultValue = "", DbType = "money", Comment = "")]
        public decimal? TotalServiceAmount { get; set; }
        /// <summary>
        /// RelatedInvoiceId is a long? tagged bigint, wider than this class's own int Id.
        /// </summary>
        [DataField(ColumnName = "RelatedInvoiceId", DefaultValue = "", DbType = "bigint", Comment = "")]
        public long? RelatedInvoiceId { get; set; }
        /// <summary>
        /// IsDraft is an int? rather than a bool, so the type does not fix its allowed values.
        /// </summary>
        [DataField(ColumnName = "IsDraft", DefaultValue = "", DbType = "int", Comment = "")]
        public int? IsDraft { get; set; }
        [DataField(ColumnName = "SignXmlFile", DefaultValue = "", DbType = "nvarchar(max)", Comment = "")]
        public string SignXmlFile { get; set; }
        [DataField(ColumnName = "TotalMoneyDiscount", DefaultValue = "", DbType = "money", Comment = "")]
        public decimal? TotalMoneyDiscount { get; set; }
        [DataField(ColumnName = "TotalMoneyAfterDiscount", DefaultValue = "", DbType = "money", Comment = "")]
        public decimal? TotalMoneyAfterDiscount { get; set; }
        [DataField(ColumnName = "DateImport", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? DateImport { get; set; }
        [DataField(ColumnName = "SyncActionId", DefaultValue = "", DbType = "int", Comment = "")]
        public int? SyncActionId { get; set; }
        [DataField(ColumnName = "TaxID", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string TaxID { get; set; }
        /// <summary>
        /// Details has no DataField, and each of its items carries its own ExternalInvoiceId.
        /// </summary>
        public List<ExternalInvoiceDetailModel> Details { get; set; }
        /// <summary>
        /// TotalResult and TotalPages are non-nullable ints without DataField, and both default to
        /// 0.
        /// </summary>
        public int TotalResult { get; set; }
        public int TotalPages { get; set; }
        public ExternalInvoiceModel()
        {
            // Starting Details empty rather than null lets code enumerate or add lines on a fresh
            // instance without a null check; assigning null later would undo that.
            Details = new List<ExternalInvoiceDetailModel>();
        }
    }
}
