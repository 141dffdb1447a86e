/*
 * Describes the JSON shape that Newtonsoft.Json maps into a MainInfo block and an InfoDetail
 * block. Each JsonProperty attribute fixes the JSON key, so renaming a C# property does not change
 * what is read or written. Every field is a List<string>, so a key may carry several text values
 * and numbers and dates stay unparsed. A key absent from the input leaves its list null.
 */
namespace Einvoince.Domain
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    public class InputInvoiceJSONModel
    {
        /// <summary>
        /// The root keys are mainInfo and infoDetail, which differ in case from the property names;
        /// the attribute pins the exact key used when writing.
        /// </summary>
        [JsonProperty("mainInfo")]
        public MainInfo MainInfo { get; set; }
        [JsonProperty("infoDetail")]
        public InfoDetail InfoDetail { get; set; }
    }

    public class MainInfo
    {
        /// <summary>
        /// A caller reading a value has to check the list for null and for being empty before
        /// taking an element.
        /// </summary>
        [JsonProperty("DateofInvoice")]
        public List<string> DateofInvoice { get; set; }
        [JsonProperty("InvoiceNumber")]
        public List<string> InvoiceNumber { get; set; }
        [JsonProperty("Symbol")]
        public List<string> Symbol { get; set; }
        [JsonProperty("TemptCode")]
        public List<string> TemptCode { get; set; }
        [JsonProperty("ExchangeRate")]
        public List<string> ExchangeRate { get; set; }
        [JsonProperty("MoneyCode")]
        public List<string> MoneyCode { get; set; }
        [JsonProperty("PaymentTerm")]
        public List<string> PaymentTerm { get; set; }
        [JsonProperty("SellerCompanyName")]
        public List<string> SellerCompanyName { get; set; }
        [JsonProperty("SellerTaxCode")]
        public List<string> SellerTaxCode { get; set; }
        [JsonProperty("SellerCompanyAddress")]
        public List<string> SellerCompanyAddress { get; set; }
        [JsonProperty("CompanyName")]
        public List<string> CompanyName { get; set; }
        [JsonProperty("CompanyTaxcode")]
        public List<string> CompanyTaxcode { get; set; }
        [JsonProperty("CompanyAdd")]
        public List<string> CompanyAdd { get; set; }
        [JsonProperty("Products")]
        public List<string> Products { get; set; }
        [JsonProperty("TotalMoneyNoTax")]
        public List<string> TotalMoneyNoTax { get; set; }
        [JsonProperty("Tax")]
        public List<string> Tax { get; set; }
        [JsonProperty("MoneyTax")]
        public List<string> MoneyTax { get; set; }
        [JsonProperty("TotalMoney")]
        public List<string> TotalMoney { get; set; }
        [JsonProperty("TextTotalMoney")]
        public List<string> TextTotalMoney { get; set; }
        [JsonProperty("SignedDate")]
        public List<string> SignedDate { get; set; }
        [JsonProperty("Signature")]
        public List<string> Signature { get; set; }
    }

    /// <summary>
    /// Nothing here ties the entries of these lists together by position or checks that their
    /// lengths match.
    /// </summary>
    public class InfoDetail
    {
        [JsonProperty("ProductName")]
        public List<string> ProductName { get; set; }
        [JsonProperty("Unit")]
        public List<string> Unit { get; set; }
        [JsonProperty("Number")]
        public List<string> Number { get; set; }
        [JsonProperty("Price")]
        public List<string> Price { get; set; }
        [JsonProperty("TotalMoney")]
        public List<string> TotalMoney { get; set; }
        /// <summary>
        /// Tax and TotalMoney repeat keys used in MainInfo, but they belong to this block, so each
        /// is read from its own object.
        /// </summary>
        [JsonProperty("Tax")]
        public List<string> Tax { get; set; }
        [JsonProperty("AmountTax")]
        public List<string> AmountTax { get; set; }
        [JsonProperty("TotalMoneyAfterTax")]
        public List<string> TotalMoneyAfterTax { get; set; }

    }
}
