/*
 * Serves as two things: a monthly report and a single invoice row. The top part holds report
 * totals and InvoiceData lists grouped by tax bucket. The later part holds one invoice's amounts
 * split by rate. The constructor creates all six lists empty. Each decimal total has a str field
 * for its text. Nothing here derives one from the other or sums list entries into totals.
 */
using System;
using System.Collections.Generic;

namespace Einvoince.Domain
{
    public class ReportInvoiceMonthv2Model
    {
        public string TaxPeriod { get; set; }
        public string CompanyName { get; set; }
        public string TaxCode { get; set; }

        /// <summary>
        /// Each total shares a suffix with one of the lists below: K, No, 0, 5, 8 or 10. Keeping a
        /// total equal to the sum of its list is left to the code that fills them.
        /// </summary>
        public decimal TotalAmountK { get; set; }
        public decimal TotalAmountNo { get; set; }
        public decimal TotalAmount0 { get; set; }
        public decimal TotalAmount5 { get; set; }
        public decimal TotalAmount8 { get; set; }
        public decimal TotalAmount10 { get; set; }

        /// <summary>
        /// Tax totals exist only for the 5, 8 and 10 groups. The No, 0 and K groups carry amounts
        /// without a tax total.
        /// </summary>
        public decimal TotalAmountTax5 { get; set; }
        public decimal TotalAmountTax8 { get; set; }
        public decimal TotalAmountTax10 { get; set; }

        public decimal TotalAmount { get; set; }
        public decimal TotalAmountTax { get; set; }

        public List<InvoiceData> InvoiceNo { get; set; }
        public List<InvoiceData> Invoice0 { get; set; }
        public List<InvoiceData> Invoice5 { get; set; }
        public List<InvoiceData> Invoice8 { get; set; }
        public List<InvoiceData> Invoice10 { get; set; }
        public List<InvoiceData> InvoiceK { get; set; }
        /// <summary>
        /// Creates every group list so Add works right away. A list left null would throw on its
        /// first Add.
        /// </summary>
        public ReportInvoiceMonthv2Model()
        {
            InvoiceNo = new List<InvoiceData>();
            Invoice0 = new List<InvoiceData>();
            Invoice5 = new List<InvoiceData>();
            Invoice10 = new List<InvoiceData>();
            InvoiceK = new List<InvoiceData>();
            this.Invoice8 = new List<InvoiceData>();
        }
        /// <summary>
        /// From here on, the fields describe one invoice. No code links them to the report totals
        /// above.
        /// </summary>
        public long Id { get; set; }
        public string TemptCode { get; set; }

        public string Symbol { get; set; }

        public int InvoiceNumber { get; set; }

        public DateTime DateofInvoice { get; set; }

        public string ContractName { get; set; }

        public string CompanyTaxcode { get; set; }

        public string Notes { get; set; }

        public int Tax { get; set; }

        /// <summary>
        /// Nullable while Tax is not. An unset invoice rate reads 0, but an unset line rate reads
        /// null.
        /// </summary>
        public int? DetailTax { get; set; }

        public decimal ExchangeRate { get; set; }

        public int? InvoiceType { get; set; }

        public int? InvoiceTypeType { get; set; }

        // GIẢM TRỪ
        public decimal? DiscountAmountNoTax { get; set; }

        /// <summary>
        /// Each discount comes as a pair of a value and an After value, for the no-tax, 0, 5, 8 and
        /// 10 groups. All are nullable, so a group with no discount can stay null rather than 0.
        /// </summary>
        public decimal? DiscountAmountNoTaxAfter { get; set; }

        public decimal? DiscountAmountTax0 { get; set; }

        public decimal? DiscountAmountTax0After { get; set; }

        public decimal? DiscountAmountTax5 { get; set; }

        public decimal? DiscountAmountTax5After { get; set; }

        public decimal? DiscountAmountTax8 { get; set; }

        public decimal? DiscountAmountTax8After { get; set; }

        public decimal? DiscountAmountTax10 { get; set; }

        public decimal? DiscountAmountTax10After { get; set; }

        public decimal TotalMoneyAfterDiscount { get; set; }

        public decimal TotalMoneyNoTax { get; set; }

        public decimal MoneyTax { get; set; }

        public decimal OtherTax { get; set; }

        public decimal OtherCharges { get; set; }//doi thanh giam tru

        /// <summary>
        /// The KKKNT amounts are nullable, but the per-rate amounts below are not, so an unset
        /// per-rate amount reads 0.
        /// </summary>
        public decimal? AmountKKKNT { get; set; }
        public decimal? AmountNoTaxKKKNT { get; set; }



        //Khong chiu thue
        public decimal AmountNoTax { get; set; }
        public decimal AmountNo { get; set; }

        //0%
        public decimal Amount0 { get; set; }
        /// <summary>
        /// Each rate group has an Amount and an AmountNoTax value. Only the 5, 8 and 10 groups also
        /// have an AmountTax.
        /// </summary>
        public decimal AmountNoTax0 { get; set; }

        //5%
        public decimal Amount5 { get; set; }
        public decimal AmountNoTax5 { get; set; }
        public decimal AmountTax5 { get; set; }

        //8%
        public decimal Amount8 { get; set; }
        public decimal AmountNoTax8 { get; set; }
        public decimal AmountTax8 { get; set; }

        //10%
        public decimal Amount10 { get; set; }
        public decimal AmountNoTax10 { get; set; }
        public decimal AmountTax10 { get; set; }

        public string MoneyCode { get; set; }

        /// <summary>
        /// These flags are independent bools. Nothing here stops both from being true or both
        /// false.
        /// </summary>
        public bool IsOneTaxRateInvoice { get; set; }

        public bool IsMutipleTaxRateInvoice { get; set; }

        public bool IsSaleInvoice { get; set; }

        public decimal TotalMoney { get; set; }

        /// <summary>
        /// Text versions of the report totals, one for each decimal total. They are set separately,
        /// so they can lag behind the numbers.
        /// </summary>
        public string strTotalAmountK { get; set; }

        public string strTotalAmountNo { get; set; }

        public string strTotalAmount0 { get; set; }

        public string strTotalAmount5 { get; set; }
        public string strTotalAmount8 { get; set; }

        public string strTotalAmount10 { get; set; }

        public string strTotalAmountTax5 { get; set; }

        public string strTotalAmountTax8 { get; set; }

        public string strTotalAmountTax10 { get; set; }

        public string strTotalAmount { get; set; }

        public string strTotalAmountTax { get; set; }
    }

    /// <summary>
    /// One invoice listed under a report group, with a sequence number STT, identifying fields, two
    /// amounts and their text forms.
    /// </summary>
    public class InvoiceData
    {
        public int STT { get; set; }
        public string TemptCode { get; set; }

        public string Symbol { get; set; }

        public int InvoiceNumber { get; set; }

        public DateTime DateofInvoice { get; set; }

        public string ContractName { get; set; }

        public string CompanyTaxcode { get; set; }

        // Tiền thuế của hóa đơn (5,8,10)
        public decimal AmountTax { get; set; }
        // Tiền chưa thuế của hóa đơn (0,5,8,10)
        public decimal AmountNoTax { get; set; }

        // Ghi chú
        public string Note { get; set; }

        public string strAmountTax { get; set; }

        public string strAmountNoTax { get; set; }
        public InvoiceData()
        { }
        /// <summary>
        /// Copies only the template, symbol, number, date, name, tax code and note. STT and both
        /// amounts start at 0 and the two text amounts at null, so the caller must set them on the
        /// copy. Passing null throws NullReferenceException.
        /// </summary>
        public InvoiceData(InvoiceData data)
        {
            this.TemptCode = data.TemptCode;
            this.Symbol = data.Symbol;
            this.InvoiceNumber = data.InvoiceNumber;
            this.DateofInvoice = data.DateofInvoice;
            this.ContractName = data.ContractName;
            this.CompanyTaxcode = data.CompanyTaxcode;
            this.Note = data.Note;
        }
    }
}
