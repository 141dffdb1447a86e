/*
 * Defines the request, result and log shapes for input invoices handled over the web API. The
 * parameter models carry an XML payload held as a Base64 string, lookup details and optional int
 * flags. The check model carries one row per invoice with an IsExisted marker. The detail model
 * gathers seller, buyer, totals, signature and certificate data, plus nested item, fee and
 * related-invoice data. None of these classes runs checks, so every rule on the values lies with
 * the code that fills them.
 */
using System;
using System.Collections.Generic;

namespace Einvoice.WebApi.Models
{
    /// <summary>
    /// Every numeric field here is a nullable int, so an omitted flag stays null rather than 0.
    /// </summary>
    public class InputInvoiceParamModels
    {
        public string XmlBase64String { get; set; }
        public string InvoiceUrl { get; set; }
        public string StatusDescription { get; set; }
        public int? SessionId { get; set; }
        public int? GetInvoiceCode { get; set; }
        public int? GetRelatedInvoice { get; set; }
        public int? StatusHD { get; set; }
        public string SupplierTaxcode { get; set; }
        public string LookupPath { get; set; }
        public string InvoiceCode { get; set; }
    }

    public class InputInvoiceIdParamModels
    {
        /// <summary>
        /// Nullable, so an absent Id stays null and can be told apart from 0.
        /// </summary>
        public int? Id { get; set; }
    }

    /// <summary>
    /// Holds a draft invoice header with seller, buyer, payment and total fields. Every number and
    /// date is nullable, so a partly filled draft keeps null in its gaps.
    /// </summary>
    public class DraftInputInvoiceParamModels
    {
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public int? InvoiceNumber { get; set; }
        public string SellerTaxCode { get; set; }
        public string SellerCompanyName { get; set; }
        public string SellerCompanyAddress { get; set; }
        public string SellerCompanyPhone { get; set; }
        public string SellerAccBank { get; set; }
        public string SellerBank { get; set; }
        public string BuyerTaxCode { get; set; }
        public string BuyerCompanyName { get; set; }
        public string BuyerCompanyAddress { get; set; }
        public string BuyerContractName { get; set; }
        public string BuyerAccBank { get; set; }
        public string BuyerBank { get; set; }
        public string PaymentTerm { get; set; }
        public string MoneyCode { get; set; }
        public decimal? ExchangeRate { get; set; }
        public string SBKe { get; set; }
        public DateTime? NBKe { get; set; }
        public string InvoiceUrl { get; set; }
        public string Note { get; set; }
        public string XmlBase64String { get; set; }
        public DateTime? DateOfInvoice { get; set; }
        public decimal? TotalMoneyNoTax { get; set; }
        public decimal? MoneyTax { get; set; }
        public decimal? TotalMoneyDiscount { get; set; }
        public decimal? TotalServiceAmount { get; set; }
        public decimal? TotalMoney { get; set; }
        public string TextTotalMoney { get; set; }
        public int? SessionId { get; set; }
        public int? IsDraft { get; set; }
        public string StatusDescription { get; set; }
        public string SupplierTaxcode { get; set; }
    }

    /// <summary>
    /// Holds the counts for one session's run. Nothing in this class ties the found, success, error
    /// and no-XML counters together.
    /// </summary>
    public class InputInvoiceLogModels
    {
        public int SessionId { get; set; }
        public int NumberOfInvoiceFound { get; set; }
        public int NumberOfInvoiceSuccess { get; set; }
        public int NumberOfInvoiceError { get; set; }
        public int NumberOfInvoiceNoXML { get; set; }
        public int Status { get; set; }
        public string Note { get; set; }
        public string Log { get; set; }
    }

    public class InputInvoiceCheckParamModels
    {
        public int STT { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public int? InvoiceNumber { get; set; }
        public string SellerTaxCode { get; set; }
        /// <summary>
        /// An int marker rather than a bool; the values it takes come from the code that fills the
        /// row.
        /// </summary>
        public int IsExisted { get; set; }
        public string StatusDescription { get; set; }
    }

    public class InvoiceDetailModels
    {
        /// <summary>
        /// Non-nullable dates here, such as SigningTime and CertValidFrom, read DateTime.MinValue
        /// when unset. SigningTimeCQT and NBKe are nullable and stay null.
        /// </summary>
        public DateTime DateOfInvoice { get; set; }
        public string InvoiceName { get; set; }
        public string SellerName { get; set; }
        public string SellerTaxcode { get; set; }
        public string SellerAddress { get; set; }
        public string SellerCompanyPhone { get; set; }
        public string SellerAccBank { get; set; }
        public string SellerBank { get; set; }
        public string BuyerName { get; set; }
        public string BuyerPersonName { get; set; }
        public string BuyerTaxcode { get; set; }
        public string BuyerAddress { get; set; }
        public string BuyerAccBank { get; set; }
        public string BuyerBank { get; set; }
        public string InvoiceTemp { get; set; }
        public string InvoiceSymbol { get; set; }
        public int InvoiceNumber { get; set; }
        /// <summary>
        /// Non-nullable decimals read 0 when unset, so a zero total cannot be told apart from a
        /// missing one. ExchangeRate is the only nullable amount.
        /// </summary>
        public decimal TotalMoneyAfterTAX { get; set; }
        public decimal TotalMoneyTAX { get; set; }
        public decimal TotalServiceAmount { get; set; }
        public decimal TotalMoneyDiscount { get; set; }
        public decimal TotalMoney { get; set; }
        public string TotalMoneyWord { get; set; }
        public string Payment { get; set; }
        public string MoneyCode { get; set; }
        public decimal? ExchangeRate { get; set; }
        /// <summary>
        /// SigningTime and the Cert fields describe the signer certificate as flat values.
        /// CheckedCert holds a separate checked result with its own validity flag.
        /// </summary>
        public DateTime SigningTime { get; set; }
        public string CertIssuerName { get; set; }
        public string CertSubject { get; set; }
        public string CertSubjectName { get; set; }
        public DateTime CertValidFrom { get; set; }
        public DateTime CertValidTo { get; set; }
        public string CertSerialNumber { get; set; }
        public CheckedCertificate CheckedCert { get; set; }
        /// <summary>
        /// The fields ending in CQT form a second signature block. SigningTimeCQT is nullable, so
        /// its absence stays null.
        /// </summary>
        public DateTime? SigningTimeCQT { get; set; }
        public string CertSubjectCQT { get; set; }
        public string CertSubjectNameCQT { get; set; }
        public string MCCQT { get; set; }
        public bool IsValidSignature { get; set; }
        public string InvoiceCode { get; set; }
        public bool isMTT { get; set; }
        /// <summary>
        /// These four types are named by full path from Einvoince.Domain.XML.TT78.HDon, which is
        /// apart from the HDon notice class. Each stays null until assigned.
        /// </summary>
        public List<Einvoince.Domain.XML.TT78.HDon.HHDVu> DSHHDVu { get; set; }
        public Einvoince.Domain.XML.TT78.HDon.TTHDLQuan TTHDLQuan { get; set; }
        public Einvoince.Domain.XML.TT78.HDon.DSLPhi DSLPhi { get; set; }
        public Einvoince.Domain.XML.TT78.HDon.THTTLTSuat THTTLTSuat { get; set; }
        public string MSTTCGP { get; set; }
        public string SBKe { get; set; }
        public DateTime? NBKe { get; set; }
        public List<RelatedInvoiceModels> RelatedInvoice { get; set; }
        public string LookupPath { get; set; }
    }

    /// <summary>
    /// RelatedInvoiceId is a nullable Int64, so a related invoice with no stored id keeps null.
    /// </summary>
    public class RelatedInvoiceModels
    {
        public string Type { get; set; }
        public string InvoiceTemp { get; set; }
        public string InvoiceSymbol { get; set; }
        public int InvoiceNumber { get; set; }
        public Int64? RelatedInvoiceId { get; set; }
    }

    /// <summary>
    /// IsValid is a plain bool that stays false until set, and the dates read DateTime.MinValue
    /// until set.
    /// </summary>
    public class CheckedCertificate
    {
        public string Issuer { get; set; }
        public string CommonName { get; set; }
        public string CertSerial { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
        public DateTime CheckDate { get; set; }
        public bool IsValid { get; set; }
        public string Note { get; set; }
    }

    /// <summary>
    /// base64Cert is named as certificate data in Base64 text. CheckDate is nullable, so a request
    /// may leave the check date out.
    /// </summary>
    public class CertStatusParamModels
    {
        public string base64Cert { get; set; }
        public DateTime? CheckDate { get; set; }
    }
}
