/*
 * Describes one invoice row of a Declaration400Model, linked by Declaration400Id and ParentID. It
 * carries the invoice identity, buyer name and tax code, money totals and tax, and several status
 * fields. It also holds a link to an adjusted invoice, product and quantity fields, a currency
 * code with exchange rate, and a signed XML payload. Every value is set by callers, since the
 * class computes nothing.
 */
using System;
namespace Einvoince.Domain
{
    public class Declaration400DetailModel
    {   
        public int ID { get; set; }
        public int Declaration400Id { get; set; }
        /// <summary>
        /// InvoiceID is a non-nullable long and strInvoiceId a separate string, and this class
        /// derives neither from the other.
        /// </summary>
        public long InvoiceID { get; set; }
        /// <summary>
        /// The amounts before tax, the tax amount and the total are nullable decimals, so a missing
        /// value is null rather than 0. MoneyTax below is non-nullable and reads 0 when unset.
        /// </summary>
        public Nullable<decimal> TotalMoneyNoTax { get; set; }
        public Nullable<int> Tax { get; set; }
        public Nullable<decimal> AmountTax { get; set; }
        public Nullable<decimal> TotalMoney { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<System.DateTime> DateStatus { get; set; }
        public int ParentID { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public Nullable<int> InvoiceNumber { get; set; }
        public Nullable<System.DateTime> InvoiceDate { get; set; }
        public string BuyerCompanyName { get; set; }
        public string BuyerTaxcode { get; set; }
        public int TThai { get; set; }
        public Nullable<int> LHDCLQuan { get; set; }
        public string KHMSHDCLQuan { get; set; }
        public string KHHDCLQuan { get; set; }
        public Nullable<int> SHDCLQuan { get; set; }
        public string LKDLDChinh { get; set; }
        public string KDLDChinh { get; set; }
        public string STBao { get; set; }
        public Nullable<System.DateTime> NTBao { get; set; }
        public string GChu { get; set; }
        public string MTLoi { get; set; }
        public string HDXLy { get; set; }
        public Nullable<int> Type { get; set; }
        public string MoneyCode { get; set; }
        public int Index { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Number is a nullable double, not a decimal like the money fields.
        /// </summary>
        public Nullable<double> Number { get; set; }
        public string Unit { get; set; }
        public string strInvoiceId { get; set; }
        public Nullable<System.DateTime> AdjustedDate { get; set; }
        /// <summary>
        /// IvoiceAdjustedId and AdjustedDate are both nullable, so a row with no adjustment leaves
        /// them null.
        /// </summary>
        public Nullable<long> IvoiceAdjustedId { get; set; }
        public int NoticeissuedId { get; set; }
        public string SignXmlFile { get; set; }
        public Nullable<decimal> ExchangeRate { get; set; }
        public decimal MoneyTax { get; set; }
        public Nullable<decimal> TaxValue { get; set; }
    }
}
