/*
 * Carries one flat invoice record of this kind: buyer company and contacts, transport and
 * maneuver-order details, export and import places and dates, numbering and money totals, signing,
 * adjustment, replacement and conversion state, attached files, and seller and seller-branch
 * identity. There is no logic here, so totals, text forms and flags stay consistent only if the
 * code that fills the object keeps them so.
 */
using System;

namespace Einvoince.Domain
{
    public class InvoiceXKKVCBNModel
    {
        public long Id { get; set; }
        public string CompanyName { get; set; }
        public string CompanyTaxcode { get; set; }
        public string CompanyAdd { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string ContractName { get; set; }
        /// <summary>
        /// Nullable, so a record without a linked customer holds null rather than 0.
        /// </summary>
        public Nullable<int> CustomerId { get; set; }
        public string ManeuverCommandNo { get; set; }
        public Nullable<System.DateTime> ManeuverCommandDate { get; set; }
        public string ManeuverCommandDepartment { get; set; }
        public string ManeuverAbout { get; set; }
        public string TransporterName { get; set; }
        public string ContractNo { get; set; }
        public string ContractName1 { get; set; }
        public string ContractName2 { get; set; }
        public string ContractName11 { get; set; }
        public string ContractName21 { get; set; }
        public string ModesofTransport { get; set; }
        public string PlaceofExport { get; set; }
        public string PlaceofImport { get; set; }
        public string Supplier { get; set; }
        public Nullable<System.DateTime> DateofExport { get; set; }
        public Nullable<System.DateTime> DateofImport { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Status is a plain int, so an unset record reads as 0, not as a missing value.
        /// </summary>
        public int Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public int NoticeissuedId { get; set; }
        public int InvoiceNumber { get; set; }
        /// <summary>
        /// Unlike the other dates here, DateofInvoice cannot be null; an unassigned value is
        /// DateTime.MinValue.
        /// </summary>
        public System.DateTime DateofInvoice { get; set; }
        public string MoneyCode { get; set; }
        public string InvoiceCode { get; set; }
        /// <summary>
        /// ExchangeRate and TotalMoney default to 0, and nothing here derives one amount from
        /// another.
        /// </summary>
        public decimal ExchangeRate { get; set; }
        public decimal TotalMoney { get; set; }
        /// <summary>
        /// The text form of the total is stored on its own and is not updated when TotalMoney
        /// changes.
        /// </summary>
        public string TextTotalMoney { get; set; }
        public Nullable<System.DateTime> DateofSign { get; set; }
        public Nullable<long> IvoiceAdjustedId { get; set; }
        /// <summary>
        /// Each adjustment, conversion and change flag is a nullable int with its own nullable
        /// date, and the class does not tie a flag to its date.
        /// </summary>
        public Nullable<int> IsAdjusted { get; set; }
        public Nullable<System.DateTime> AdjustedDate { get; set; }
        public Nullable<int> IsConvert { get; set; }
        public Nullable<System.DateTime> ConvertDate { get; set; }
        public string UrlInvoiceDelete { get; set; }
        public string ContentInvoiceDelete { get; set; }
        public string IvoiceUrl { get; set; }
        public string SignXmlFile { get; set; }
        public string UrlAdjustedInvoice { get; set; }
        public Nullable<System.DateTime> SignBuyDate { get; set; }
        public Nullable<int> IsChange { get; set; }
        public Nullable<System.DateTime> ChangeDate { get; set; }
        public decimal TotalMoneyNoTax { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public string APIResult { get; set; }
        /// <summary>
        /// Adjustment and replacement each keep raw file bytes, a content string and a file name
        /// side by side, and nothing makes all three be set together.
        /// </summary>
        public byte[] AdjustedFile { get; set; }
        public string AdjustedContent { get; set; }
        public string AdjustedfileName { get; set; }
        public byte[] ReplaceFile { get; set; }
        public string ReplaceContent { get; set; }
        public string ReplacefileName { get; set; }
        public string ReplaceUrl { get; set; }
        public string GuideId { get; set; }
        public string DetailsJson { get; set; }
        /// <summary>
        /// Discount and TotalMoneyAfterDiscount are stored values; subtracting one from TotalMoney
        /// is left to whoever fills them.
        /// </summary>
        public decimal Discount { get; set; }
        public decimal TotalMoneyAfterDiscount { get; set; }
        public string XML { get; set; }
        public string LinkPDF { get; set; }
        public Nullable<int> BranchId { get; set; }

        public string Img { get; set; }
        public string Img2 { get; set; }
        public string Img3 { get; set; }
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

        /// <summary>
        /// Branch fields sit beside BranchId, which may be null while these strings are set.
        /// </summary>
        public string SellerBranchName { get; set; }
        public string SellerBranchAdd { get; set; }
        public string SellerBranchTaxcode { get; set; }
    }
}
