/*
 * A flat, logic-free row for listings: totals are stored as nullable decimals next to str-prefixed
 * text copies, and TotalResult and TotalPages carry paging counts on each instance. Nothing keeps
 * the numeric and text forms in step.
 */
using System;

namespace Einvoince.Domain
{
    public class RptInvoiceModel
    {
        /// <summary>
        /// STT is an int here but a string in InvoiceDetailModel.
        /// </summary>
        public int STT { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        /// <summary>
        /// InvoiceNumber is a string, while InvoiceNo below is an int; they are independent fields.
        /// </summary>
        public string InvoiceNumber { get; set; }
        public DateTime? DateofInvoice { get; set; }
        public string CompanyTaxcode { get; set; }
        public string PaymentTerm { get; set; }
        public decimal? OtherCharges { get; set; }
        public int Status { get; set; }

        public string UserName { get; set; }
        public string CompanyName { get; set; }
        public decimal? TotalMoneyNoTax { get; set; }
        public decimal? MoneyTax { get; set; }
        public decimal? TotalMoney { get; set; }

        public string strTotalMoneyNoTax { get; set; }
        public string strMoneyTax { get; set; }
        public string strTotalMoney { get; set; }
        public string CompanyAdd { get; set; }
        public decimal? OtherTax { get; set; }
        public int? Tax { get; set; }
        public string ContractName { get; set; }
        public string ContentInvoiceDelete { get; set; }


        public decimal? ServiceCharge { get; set; }
        public int? ServiceTax { get; set; }
        public decimal? ServiceAmountTax { get; set; }
        public decimal? TotalServiceAmount { get; set; }

        public decimal? TotalAmount { get; set; }

        public string TinhTrang { get; set; }
        public int? NoticeissuedId { get; set; }
        public int? CreateBy { get; set; }
        /// <summary>
        /// Type is a string here, unlike the int Type in the other models.
        /// </summary>
        public string Type { get; set; }
        public long? IvoiceAdjustedId { get; set; }
        public int? StatusHD { get; set; }
        public string strStatusHD { get; set; }
        public int? IsChange { get; set; }
        public int? IsAdjusted { get; set; }

        public long Id { get; set; }
        public string CreateByName { get; set; }
        public DateTime? DateofSign { get; set; }

        public string TaxID { get; set; }
        public string IvoiceCode { get; set; }
        public int InvoiceNo { get; set; }
        public string PaymentTermName { get; set; }

        public bool CQT { set; get; }

        /// <summary>
        /// These Surcharge values are non-nullable, so assigning from InvoiceModel's nullable
        /// Surcharge fields needs an explicit conversion such as GetValueOrDefault.
        /// </summary>
        public decimal SurchargeFee { get; set; }
        public decimal SurchargeAmountTax { get; set; }
        public decimal SurchargeTotal { get; set; }
        public int SurchargeTax { get; set; }


        /// <summary>
        /// Both default to 0 when left unset.
        /// </summary>
        public int TotalResult { get; set; }
        public int TotalPages { get; set; }
    }
}
