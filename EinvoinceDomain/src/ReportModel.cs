/*
 * Defines the row shapes behind several invoice reports: tax listings, invoice counts, invoice
 * input and revenue listings, internal numbering summaries, customer info, and a master and detail
 * pair for tax reporting. Each class holds properties only. Many keep a numeric value next to a
 * str-prefixed text copy that nothing here keeps in step. Some rows put an invoice header and one
 * of its detail lines into one object, and several carry TotalResult and TotalPages on every row,
 * so paging totals travel with the data.
 */
using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Báo cáo thuế
    /// </summary>
    public class ReportGovTaxModel
    {
        /// <summary>
        /// FromNumber and ToNumber are plain ints; nothing here checks that FromNumber is at most
        /// ToNumber or ties Number to them.
        /// </summary>
        public int STT { get; set; }
        public string Taxcode { get; set; }
        public string Name { get; set; }
        public string Symbol { get; set; }
        public string TemptCode { get; set; }
        public int FromNumber { get; set; }
        public int ToNumber { get; set; }
        public string ContactNumber { get; set; }
        public int Number { get; set; }
        public DateTime? IssuerDate { get; set; }
        public DateTime? NoticeissuedDate { get; set; }
        public int InvoiceType { get; set; }
    }


    /// <summary>
    /// Pairs a company name and tax code with one invoice count; countInvoice is 0 when not set.
    /// </summary>
    public class ReportCountInvoiceModel
    {
        public int STT { get; set; }
        public int countInvoice { get; set; }
        public string Name { get; set; }
        public string Taxcode { get; set; }
    }

    /// <summary>
    /// BC tình hình sử dụng HĐ
    /// </summary>
    public class ReportInputInvoiceModel
    {
        /// <summary>
        /// Id and Stt are separate ints; Stt is not derived from Id or from list position here.
        /// </summary>
        public int Id { get; set; }
        public int Stt { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        /// <summary>
        /// InvoiceNumber and the dates are nullable here, so missing values stay null rather than 0
        /// or DateTime.MinValue.
        /// </summary>
        public int? InvoiceNumber { get; set; }
        public DateTime? DateofInvoice { get; set; }
        /// <summary>
        /// Each date has a str twin, and formatting the date into that twin is left to the caller.
        /// </summary>
        public string strDateofInvoice { get; set; }
        public DateTime? SignedDate { get; set; }
        public string strSignedDate { get; set; }
        public DateTime? DateImport { get; set; }
        public string strDateImport { get; set; }
        public string SellerCompanyName { get; set; }
        public string SellerTaxCode { get; set; }
        public string SellerCompanyAddress { get; set; }
        public string MoneyCode { get; set; }
        /// <summary>
        /// Money totals are nullable decimals; TotalMoney is not computed from TotalMoneyNoTax, the
        /// discount and MoneyTax in this class.
        /// </summary>
        public decimal? TotalMoneyNoTax { get; set; }
        public decimal? TotalMoneyDiscount { get; set; }
        public decimal? TotalMoneyAfterDiscount { get; set; }
        public decimal? MoneyTax { get; set; }
        public decimal? TotalMoney { get; set; }
        public string Note { get; set; }
        public string InvoiceUrl { get; set; }
        public string InvoiceCode { get; set; }
        public int? IsDraft { get; set; }
        public int? Status { get; set; }
        public decimal? TotalServiceAmount { get; set; }
        public decimal? ExchangeRate { get; set; }
        //Sheet 2
        public string DetailProductCode { get; set; }
        /// <summary>
        /// Detail fields sit on the same object as the header fields, so a row can hold one detail
        /// line together with its invoice header.
        /// </summary>
        public string DetailProductName { get; set; }
        public string DetailUnit { get; set; }

        //Person
        public string CompanyName { get; set; }
        public string CompanyTaxcode { get; set; }
        public string CompanyAdd { get; set; }
        public string PaymentTerm { get; set; }

        //Detail
        public double? DetailNumber { get; set; }
        /// <summary>
        /// DetailNumber is a double while price and amounts are decimals, so multiplying the two
        /// needs an explicit conversion by the caller.
        /// </summary>
        public decimal? DetailPrice { get; set; }
        public decimal? DetailDiscount { get; set; }
        public decimal? DetailTotalMoney { get; set; }
        /// <summary>
        /// DetailTax is a nullable decimal here, while ReportInvoice2Model and ReportTaxDetail hold
        /// their tax rates as ints.
        /// </summary>
        public decimal? DetailTax { get; set; }
        public decimal? DetailAmountTax { get; set; }
        public decimal? DetailTotalMoneyAfterTax { get; set; }
        public Int32 TotalResult { get; set; }
        public Int32 TotalPages { get; set; }

    }

    public class ReportInvoice2Model
    {
        /// <summary>
        /// Puts an invoice, its service and surcharge amounts and one detail line into a single
        /// row. Most header values cannot be null, so missing data shows as 0 or DateTime.MinValue
        /// rather than null.
        /// </summary>
        public int STT { get; set; }
        public long Id { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public int InvoiceNumber { get; set; }
        public DateTime DateofInvoice { get; set; }
        public string CompanyTaxcode { get; set; }
        /// <summary>
        /// Status and StatusHD are separate codes, each with its own str text, and this class ties
        /// neither text to its code.
        /// </summary>
        public int Status { get; set; }
        public string strStatus { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Numeric totals and their str copies are independent; setting TotalMoney leaves
        /// strTotalMoney unchanged.
        /// </summary>
        public decimal TotalMoneyNoTax { get; set; }
        public decimal MoneyTax { get; set; }
        public decimal TotalMoney { get; set; }
        public string strTotalMoneyNoTax { get; set; }
        public string strMoneyTax { get; set; }
        public string strTotalMoney { get; set; }
        public string CompanyName { get; set; }
        public string CompanyAdd { get; set; }
        public string PaymentTerm { get; set; }
        public decimal OtherCharges { get; set; }
        public decimal OtherTax { get; set; }
        public int Tax { get; set; }
        public string ContractName { get; set; }
        public string ContentInvoiceDelete { get; set; }
        public int Type { get; set; }

        /// <summary>
        /// Service and surcharge each keep a base, a tax rate, a tax amount and a total as separate
        /// stored values; nothing here recomputes the total as base plus tax amount.
        /// </summary>
        public decimal ServiceCharge { get; set; }
        public int ServiceTax { get; set; }
        public decimal ServiceAmountTax { get; set; }
        public decimal TotalServiceAmount { get; set; }

        public decimal TotalAmount { get; set; }
        public int InvoiceType { get; set; }
        public int InvoiceTypeType { get; set; }

        public decimal SurchargeFee { get; set; }
        public decimal SurchargeAmountTax { get; set; }
        public decimal SurchargeTotal { get; set; }
        public int SurchargeTax { get; set; }


        /// <summary>
        /// Detail-line fields follow. Quantity and price are nullable, while line total, type and
        /// discount cannot be null and default to 0.
        /// </summary>
        public DateTime? ServiceDate { get; set; }
        public string CheckProduct { get; set; }
        public string ProductName { get; set; }
        public string Unit { get; set; }
        public double? Number { get; set; }
        public decimal? Price { get; set; }
        /// <summary>
        /// TotalMoney_Detail and DetailTotalMoney are separate properties, as are Type_Detail and
        /// DetailType; the class does not copy one into the other.
        /// </summary>
        public decimal TotalMoney_Detail { get; set; }
        public int Type_Detail { get; set; }
        public decimal DiscountAmount { get; set; }
        public int? Tax_Detail { get; set; }
        public string stringProduct { get; set; }

        public int? StatusHD { get; set; }
        public string strStatusHD { get; set; }
        public string CreateByName { get; set; }

        public decimal? TaxValue { get; set; }
        public bool CQT { get; set; }

        public decimal DetailTotalMoney { get; set; }
        public int DetailType { get; set; }
        public string PaymentTermName { get; set; }

        public Int32? DetailTax { get; set; }
        /// <summary>
        /// The four Is flags are independent bools, so more than one can be true at once; nothing
        /// here makes them exclusive.
        /// </summary>
        public Boolean IsOneTaxRateInvoice { get; set; }
        public Boolean IsMutipleTaxRateInvoice { get; set; }
        public Boolean IsSaleInvoice { get; set; }
        public Boolean IsMostInvoice { get; set; }
        public string ProductNameCheck { get; set; }
        public Int32 TotalResult { get; set; }
        public Int32 TotalPages { get; set; }
    }

    public class ReportTaxModel
    {
        /// <summary>
        /// Holds the same numbering fields as ReportGovTaxModel plus package, money, contact and
        /// signing fields; FromNumber and ToNumber are again unchecked ints.
        /// </summary>
        public int STT { get; set; }
        public string Taxcode { get; set; }
        public string Name { get; set; }
        public string PackageName { get; set; }
        public decimal? Moneys { get; set; }
        public DateTime? AmountDate { get; set; }
        public string Symbol { get; set; }
        public string TemptCode { get; set; }
        public int FromNumber { get; set; }
        public int ToNumber { get; set; }
        public string ContactNumber { get; set; }
        public DateTime? SignDate { get; set; }
        public int Number { get; set; }
        public DateTime? IssuerDate { get; set; }
        public string Address { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
    }

    public class ReportInfoCusModel
    {
        /// <summary>
        /// IssuerDate here cannot be null, so an unset value reads as DateTime.MinValue, unlike the
        /// nullable IssuerDate in the other report rows.
        /// </summary>
        public string Taxcode { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string ContactEmail { get; set; }
        public string PhoneNumber { get; set; }
        public DateTime IssuerDate { get; set; }
    }

    public class ReportInternalModel
    {
        public string Taxcode { get; set; }
        public string CompanyName { get; set; }
        public string Address { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string Type { get; set; }

        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public int FromNumber { get; set; }
        public int ToNumber { get; set; }

        /// <summary>
        /// Quantity and SignedQuantity are ints, but NotSignedNumber is a string, so it cannot be
        /// compared with Quantity minus SignedQuantity without parsing.
        /// </summary>
        public int Quantity { get; set; }
        public int SignedQuantity { get; set; }
        public string NotSignedNumber { get; set; }
        public int NoticeId { get; set; }
        public string AgencyName { get; set; }
    }

    public class ReportRevenueModel
    {
        /// <summary>
        /// One revenue row; amounts are nullable decimals with separate str copies, and txtStatus
        /// holds status text apart from the int Status.
        /// </summary>
        public int STT { get; set; }
        public long Id { get; set; }
        public DateTime? DateofInvoice { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public int? InvoiceNumber { get; set; }
        public decimal? TotalMoneyNoTax { get; set; }
        public decimal? MoneyTax { get; set; }
        public decimal? TotalMoney { get; set; }
        public string strTotalMoneyNoTax { get; set; }
        public string strMoneyTax { get; set; }
        public string strTotalMoney { get; set; }
        public int Status { get; set; }
        public string txtStatus { get; set; }
        public string IvoiceUrl { get; set; }
        public string MoneyCode { get; set; }
        /// <summary>
        /// IsAdjusted and IsChange cannot be null here, so an unset flag reads as 0, while
        /// InvoiceXKKVCBNModel keeps the same flags nullable.
        /// </summary>
        public int IsAdjusted { get; set; }
        public int IsChange { get; set; }
        public string CompanyName { get; set; }
        public string CompanyTaxcode { get; set; }
        public string ContractName { get; set; }
        public int? BranchId { get; set; }
        public string SellerBranchTaxcode { get; set; }
        public string SellerTaxCode { get; set; }
    }

    public class ReportTaxDetail
    {
        /// <summary>
        /// IvoiceId is nullable, so a detail line may hold no invoice id.
        /// </summary>
        public long? IvoiceId { get; set; }
        // Mã hóa đơn
        public String InvoiceCode { get; set; }
        // Ký hiệu mẫu 
        public String TemptCode { get; set; }
        // Ký hiệu hóa đơn
        public String Symbol { get; set; }
        // Số hóa đơn
        public Int32? InvoiceNumber { get; set; }
        //Mã số thuế bên bán
        public String SellerTaxcode { get; set; }
        //Stt
        public Int32 STT { get; set; }
        // Tên sản phẩm
        public String ProductName { get; set; }
        // Đơn vị
        public String Unit { get; set; }
        // Đơn giá
        public decimal? Price { get; set; }
        // Số lượng
        public Double? Number { get; set; }
        /// <summary>
        /// UnKnown is an int that defaults to 0; nothing in this class reads or sets it.
        /// </summary>
        public Int32 UnKnown { get; set; }
        // Tỷ lệ chiết khấu
        public int DiscountPercentage { get; set; }
        // Số tiền chiết khấu
        public decimal? DiscountMoney { get; set; }
        // Số tiền
        public decimal? TotalMoney { get; set; }
        // Thuế suất
        public Int32? Tax { get; set; }
        // Số tiền thuế
        public decimal? MoneyTax { get; set; }
        // Thành tiền
        public decimal? TotalMoneyAfterTax { get; set; }
        /// <summary>
        /// UnKnown3 is a string and UnKnown4 an int; no logic in this class uses either.
        /// </summary>
        public string UnKnown3 { get; set; }
        public Int32 UnKnown4 { get; set; }

        /// <summary>
        /// Discount is a bool flag, separate from DiscountPercentage and DiscountMoney, and the
        /// class does not set it from either.
        /// </summary>
        public Boolean Discount { get; set; }

    }

    public class ReportTaxMaster
    {
        /// <summary>
        /// Header half of the tax pair: numbering, dates, buyer, totals, service amounts, signed
        /// XML and certificates, plus processing state.
        /// </summary>
        public String TemptCode { get; set; }
        public String Symbol { get; set; }
        public Int32? InvoiceNumber { get; set; }
        // Ngày hóa đơn
        public DateTime? DateofInvoice { get; set; }
        public DateTime? DateofSign { get; set; }
        public DateTime? BuyerSignDate { get; set; }
        public String CompanyTaxcode { get; set; }
        public String PaymentTerm { get; set; }
        public decimal? OtherCharges { get; set; }
        public Int32 Status { get; set; }
        public String CompanyName { get; set; }
        public decimal? TotalMoneyNoTax { get; set; }
        public decimal? MoneyTax { get; set; }
        public decimal? TotalMoney { get; set; }
        public String CompanyAdd { get; set; }
        public decimal? OtherTax { get; set; }
        public Int32? Tax { get; set; }
        public String ContractName { get; set; }
        public String ContentInvoiceDelete { get; set; }

        public decimal? ServiceCharge { get; set; }
        public Int32? ServiceTax { get; set; }
        public decimal? ServiceAmountTax { get; set; }
        public decimal? TotalServiceAmount { get; set; }
        public decimal? TotalAmount { get; set; }
        public String TotalAmountInWords { get; set; }
        public Int32? NoticeissuedId { get; set; }
        public Int32? CreateBy { get; set; }
        /// <summary>
        /// Id here cannot be null, while ReportTaxDetail holds IvoiceId as nullable; matching the
        /// two is up to the code that builds the report.
        /// </summary>
        public long Id { get; set; }

        //SignXML
        public String SignXML { get; set; }
        public String SignXMLBuy { get; set; }

        //IsChange
        public Int32? IsChange { get; set; }
        public Int32? IsAdjusted { get; set; }
        public Int32? IsConvert { get; set; }
        public DateTime? ConvertDate { get; set; }

        //Seller
        public String SellerName { get; set; }
        public String SellerTaxCode { get; set; }
        public String SellerAddress { get; set; }
        public String MoneyCode { get; set; }
        public decimal? ExchangeRate { get; set; }
        public String SellerCertificate { get; set; }
        public String BuyerCertificate { get; set; }
        public String InvoiceCode { get; set; }

        public string ProcessedInvoiceCode { get; set; }
        public DateTime? ProcessedDate { get; set; }
    }

    public class ReportXKKVCNBModel
    {
        /// <summary>
        /// Row shape for this report, with separate export and import quantities and places, a
        /// number and a text form for both price and total, and paging totals.
        /// </summary>
        public DateTime? DateofInvoice { get; set; }
        // Ký hiệu mẫu 
        public String TemptCode { get; set; }
        // Ký hiệu hóa đơn
        public String Symbol { get; set; }
        // Số hóa đơn
        public Int32? InvoiceNumber { get; set; }

        public string ProductName { get; set; }
        public string ProductCode { get; set; }

        // Đơn vị
        public String Unit { get; set; }
        // Số lượng xuất
        public Double? QuantityExport { get; set; }
        /// <summary>
        /// QuantityExport, QuantityImport and Number are three separate nullable doubles, and none
        /// is computed from the others.
        /// </summary>
        public Double? QuantityImport { get; set; }
        // Đơn giá
        public decimal? Price { get; set; }
        // Số tiền
        public decimal? TotalMoney { get; set; }
        public string PlaceofImport { get; set; }
        public string PlaceofExport { get; set; }

        /// <summary>
        /// strPrice and strTotalMoney are text copies that this class never refreshes from Price or
        /// TotalMoney.
        /// </summary>
        public string strPrice { get; set; }
        public string strTotalMoney { get; set; }

        public int STT { get; set; }

        public long Id { get; set; }
        public string CreateByName { get; set; }
        public Double? Number { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Of Status, StatusHD, IsChange and IsAdjusted, only Status cannot be null, so it alone
        /// reads as 0 when unset.
        /// </summary>
        public int? StatusHD { get; set; }
        public int? IsChange { get; set; }
        public int? IsAdjusted { get; set; }

        public bool CQT { get; set; }
        public Int32 TotalResult { get; set; }
        public Int32 TotalPages { get; set; }
    }
}
