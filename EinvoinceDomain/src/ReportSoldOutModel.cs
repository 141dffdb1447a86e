/*
 * Holds one report row for an invoice: a sequence number, invoice identifiers, company fields,
 * status and three money totals. stringProduct is one text field.
 */
using System;

namespace Einvoince.Domain
{
    public class ReportSoldOutModel
    {
        public int STT { get; set; }
        public long Id { get; set; }

        public string TemptCode { get; set; }

        public string Symbol { get; set; }

        public int InvoiceNumber { get; set; }

        public DateTime DateofInvoice { get; set; }

        public string ContractName { get; set; }

        public string CompanyTaxcode { get; set; }

        public string CompanyName { get; set; }

        public string CompanyAdd { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// The three totals are set independently. Nothing here checks that TotalMoneyNoTax plus
        /// MoneyTax equals TotalMoney.
        /// </summary>
        public decimal TotalMoneyNoTax { get; set; }

        public decimal MoneyTax { get; set; }

        public decimal TotalMoney { get; set; }

        public string stringProduct { get; set; }
    }
}
