/*
 * A flat, logic-free row holding one invoice's figures, with amount groups suffixed 0, 5 and 10
 * and the After discount values stored alongside the totals. No member is derived from another.
 */
using System;

namespace Einvoince.Domain
{
    public class ReportInvoiceMonthModel
    {
        public long Id { get; set; }
        public int InvoiceType { get; set; }
        /// <summary>
        /// Type, Status, InvoiceType and AdjustedType are non-nullable ints, while IsAdjusted and
        /// IsChange are nullable, so in the latter null and 0 differ.
        /// </summary>
        public int Type { get; set; }
        public int Status { get; set; }
        public int? IsAdjusted { get; set; }
        public int AdjustedType { get; set; }
        public int? Tax { get; set; }
        public decimal? TotalMoneyNoTax { get; set; }
        public decimal? OtherTax { get; set; }
        public decimal? OtherCharges { get; set; }
        public int? InvoiceNumber { get; set; }
        public DateTime? DateofInvoice { get; set; }
        public string ContractName { get; set; }
        public string CompanyName { get; set; }
        public string CompanyTaxCode { get; set; }
        public decimal? AmountNoTax { get; set; }
        public decimal? AmountTax { get; set; }
        public decimal? AmountNo { get; set; }

        public decimal? AmountNoTax0 { get; set; }
        /// <summary>
        /// AmountTax0 is non-nullable while the fields around it are nullable, so when unset it
        /// reads 0 rather than null.
        /// </summary>
        public decimal AmountTax0 { get; set; }
        public decimal? Amount0 { get; set; }

        public decimal? AmountNoTax5 { get; set; }
        public decimal? AmountTax5 { get; set; }
        public decimal? Amount5 { get; set; }

        public decimal? AmountNoTax10 { get; set; }
        public decimal? AmountTax10 { get; set; }
        public decimal? Amount10 { get; set; }

        public decimal? TotalMoneyAfterDiscount { get; set; }

        /// <summary>
        /// A nullable int here, while ReportInvoiceModel declares MaTBPH as a long.
        /// </summary>
        public int? MaTBPH { get; set; }

        public long?  IvoiceAdjustedId { get; set; }

        public int? IsChange { get; set; }

        public long? ReplaceInvoiceId { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }

        /// <summary>
        /// Note and Notes are two separate fields.
        /// </summary>
        public string Note { get; set; }
        public string Notes { get; set; }

        public decimal? DiscountAmountNoTaxAfter { get; set; }
        public decimal? DiscountAmountTax0After { get; set; }
        public decimal? DiscountAmountTax5After { get; set; }
        public decimal? DiscountAmountTax10After { get; set; }
        public string MoneyCode { get; set; }
        /// <summary>
        /// Non-nullable, so both default to 0 when not set.
        /// </summary>
        public decimal ExchangeRate { get; set; }
        public decimal MoneyTax { get; set; }
        public decimal TotalMoney { get; set; }


    }
}
