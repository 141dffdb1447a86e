/*
 * Builds a per-VAT-rate sales report for one customer over a date range. It filters invoices from
 * invoiceDAL, maps them to InvoiceModel and sorts them. Amounts in a currency other than VND are
 * converted by the invoice's exchange rate. Each invoice is then sorted into rate buckets (K, No,
 * 0, 5, 8, 10) with running untaxed and tax totals. The isBTHDL flag switches the final filter:
 * without it, invoices must have a message with StatusHD 3; with it, they must belong to matching
 * issued notices.
 */
using System;
using System.Collections.Generic;
using Einvoince.DAL;

using AutoMapper;
using Einvoince.Domain;
using System.Linq;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        /// <summary>
        /// Returns null rather than an empty report when no invoice matches. TemptCode and Symbol
        /// narrow the search only when both are given. A branchId of zero or less means every
        /// branch. The whole filter is composed on the query and runs once, at the ToList call.
        /// </summary>
        public ReportInvoiceMonthv2Model ReportInvoiceMonthv2(int CustomerId, DateTime FDate, DateTime TDate, int branchId = 0,
            string TemptCode = "", string Symbol = "",
            bool isBTHDL = false)
        {
            // Invoices in any of these four statuses are left out of the report.
            var disallowStatus = new List<int> { (int)getstatus.Cancel, (int)getstatus.Replace, (int)getstatus.Adjustment, (int)getstatus.Delete_origin };

            // Besides the status list, invoices with TemptCode "6" are always excluded, whatever
            // the caller passes.
            var oquery = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && !(disallowStatus.Contains(e.Status)) && e.TemptCode != "6");
            // If only one of TemptCode or Symbol is supplied, neither filter is applied.
            if (!String.IsNullOrEmpty(TemptCode) && !String.IsNullOrEmpty(Symbol))
            {
                oquery = oquery.Where(e => e.TemptCode == TemptCode && e.Symbol == Symbol);

            }
            // Both date bounds are inclusive and compare the full DateofInvoice value, time
            // included, so a TDate at midnight does not reach invoices later that same day.
            oquery = oquery.Where(e => FDate <= e.DateofInvoice);
            oquery = oquery.Where(e => e.DateofInvoice <= TDate);
            if (branchId > 0)
            {
                oquery = oquery.Where(e => e.BranchId == branchId);
            }
            if (!isBTHDL)
            {
                // On this path an invoice with no InvoiceMessage is excluded, as is one whose
                // StatusHD is anything other than 3.
                oquery = oquery.Where(e => e.InvoiceMessage != null && e.InvoiceMessage.StatusHD == 3);
            }
            else
            {

                // Only notices with Status 2 or 5 and SendInvoiceType 2 qualify. The same branch
                // filter as the invoices is then applied.
                var notices = noticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerId && (e.Status == 2 || e.Status == 5) && e.SendInvoiceType == 2);
                if (branchId > 0)
                {
                    notices = notices.Where(e => e.BranchId == branchId);
                }
                if (!String.IsNullOrEmpty(TemptCode) && !String.IsNullOrEmpty(Symbol))
                {
                    // Notices are narrowed by Symbol only. TemptCode still restricts the invoices
                    // themselves through the earlier filter.
                    notices = notices.Where(e => e.Symbol == Symbol);
                }
                // The notice ids are composed into the invoice filter, so an invoice qualifies
                // only when its NoticeissuedId is one of them.
                oquery = oquery.Where(e => notices.Select(notice => notice.Id).Contains(e.NoticeissuedId));
            }
            var lstdata = oquery.ToList();
            if (lstdata.Count > 0)
            {
                // Rows inside every bucket keep this order: calendar date first, ignoring time,
                // then invoice number.
                var lstorder = mapper.Map<List<tblIvoice>, List<InvoiceModel>>(lstdata).OrderBy(e =>e.DateofInvoice.Date).ThenBy(e => e.InvoiceNumber).ToList();
                var report = new ReportInvoiceMonthv2Model();
                decimal AmountNo, Amount0, Amount5, Amount8, Amount10, AmountK;
                decimal AmountTax5, AmountTax8, AmountTax10;
                AmountK = AmountNo = Amount0 = Amount5 = Amount8 = Amount10 = AmountTax5 = AmountTax8 = AmountTax10 = 0;
                foreach (var item in lstorder)
                {
                    // An empty MoneyCode is treated like VND and left unconverted. For example, an
                    // ExchangeRate of 24000 turns an Amount10 of 100 into 2,400,000. Every later
                    // figure is read from these converted fields.
                    if (!string.IsNullOrEmpty(item.MoneyCode) && item.MoneyCode != "VND")
                    {
                        var ExchangeRate = item.ExchangeRate;
                        item.DiscountAmountNoTaxAfter = item.DiscountAmountNoTaxAfter * ExchangeRate;
                        item.DiscountAmountTax0After = item.DiscountAmountTax0After * ExchangeRate;
                        item.DiscountAmountTax5After = item.DiscountAmountTax5After * ExchangeRate;
                        item.DiscountAmountTax8After = item.DiscountAmountTax8After * ExchangeRate;
                        item.DiscountAmountTax10After = item.DiscountAmountTax10After * ExchangeRate;
                        item.TotalMoneyAfterDiscount = item.TotalMoneyAfterDiscount * ExchangeRate;
                        item.TotalMoney = item.TotalMoney * ExchangeRate;
                        item.TotalMoneyNoTax = item.TotalMoneyNoTax * ExchangeRate;
                        item.MoneyTax = item.MoneyTax * ExchangeRate;
                        item.OtherTax = item.OtherTax * ExchangeRate;
                        item.OtherCharges = item.OtherCharges * ExchangeRate;
                        item.AmountNoTax = item.AmountNoTax * ExchangeRate;
                        item.AmountNo = item.AmountNo * ExchangeRate;
                        item.AmountNoTax0 = item.AmountNoTax0 * ExchangeRate;
                        item.Amount0 = item.Amount0 * ExchangeRate;
                        item.AmountNoTax5 = item.AmountNoTax5 * ExchangeRate;
                        item.AmountTax5 = item.AmountTax5 * ExchangeRate;
                        item.Amount5 = item.Amount5 * ExchangeRate;
                        item.AmountNoTax8 = item.AmountNoTax8 * ExchangeRate;
                        item.AmountTax8 = item.AmountTax8 * ExchangeRate;
                        item.Amount8 = item.Amount8 * ExchangeRate;
                        item.AmountNoTax10 = item.AmountNoTax10 * ExchangeRate;
                        item.AmountTax10 = item.AmountTax10 * ExchangeRate;
                        item.Amount10 = item.Amount10 * ExchangeRate;
                    }
                    var DiscountAmountNoTaxAfter = CGlobal.ToDecimal(item.DiscountAmountNoTaxAfter);
                    var DiscountAmountTax0After = CGlobal.ToDecimal(item.DiscountAmountTax0After);
                    var DiscountAmountTax5After = CGlobal.ToDecimal(item.DiscountAmountTax5After);
                    var DiscountAmountTax8After = CGlobal.ToDecimal(item.DiscountAmountTax8After);
                    var DiscountAmountTax10After = CGlobal.ToDecimal(item.DiscountAmountTax10After);
                    var TotalMoneyAfterDiscount = CGlobal.ToDecimal(item.TotalMoneyAfterDiscount);

                    // The amount used on the single-rate path is chosen as follows. InvoiceType 2
                    // with InvoiceTypeType 1 takes TotalMoney as it stands. InvoiceTypeType 10 or
                    // 11 takes TotalMoneyAfterDiscount. Every other case takes TotalMoneyNoTax.
                    var TotalMoney = (item.InvoiceType == 2 && item.InvoiceTypeType == 1) ? item.TotalMoney
                                : (item.InvoiceTypeType == 11 || item.InvoiceTypeType == 10) ?
                                CGlobal.ToDecimal(item.TotalMoneyAfterDiscount) :
                                CGlobal.ToDecimal(item.TotalMoneyNoTax);
                    var MoneyTax = CGlobal.ToDecimal(item.MoneyTax);
                    var OtherTax = CGlobal.ToDecimal(item.OtherTax);
                    var OtherCharges = CGlobal.ToDecimal(item.OtherCharges);

                    // For InvoiceTypeType 12, each per-rate untaxed amount comes from the matching
                    // DiscountAmount…After field instead of the plain AmountNoTax… field. The same
                    // choice is repeated for rates 0, 5, 8 and 10.
                    var AmountNoTax = CGlobal.ToDecimal(item.InvoiceTypeType == 12 ? item.DiscountAmountNoTaxAfter : item.AmountNoTax);
                    var AmountNo1 = CGlobal.ToDecimal(item.AmountNo);

                    var AmountNoTax0 = CGlobal.ToDecimal(item.InvoiceTypeType == 12 ? item.DiscountAmountTax0After : item.AmountNoTax0);
                    var Amount01 = CGlobal.ToDecimal(item.Amount0);

                    var AmountNoTax5 = CGlobal.ToDecimal(item.InvoiceTypeType == 12 ? item.DiscountAmountTax5After : item.AmountNoTax5);
                    var AmountTax51 = CGlobal.ToDecimal(item.AmountTax5);
                    var Amount51 = CGlobal.ToDecimal(item.Amount5);

                    var AmountNoTax8 = CGlobal.ToDecimal(item.InvoiceTypeType == 12 ? item.DiscountAmountTax8After : item.AmountNoTax8);
                    var AmountTax81 = CGlobal.ToDecimal(item.AmountTax8);
                    var Amount81 = CGlobal.ToDecimal(item.Amount8);

                    var AmountNoTax10 = CGlobal.ToDecimal(item.InvoiceTypeType == 12 ? item.DiscountAmountTax10After : item.AmountNoTax10);
                    var AmountTax101 = CGlobal.ToDecimal(item.AmountTax10);
                    var Amount101 = CGlobal.ToDecimal(item.Amount10);


                    // This record holds the header fields shared by every row the invoice
                    // produces. ContractName falls back to item.ContractName only when CompanyName
                    // is empty.
                    var invoice = new InvoiceData();
                    invoice.TemptCode = item.TemptCode;
                    invoice.Symbol = item.Symbol;
                    invoice.InvoiceNumber = item.InvoiceNumber;
                    invoice.DateofInvoice = item.DateofInvoice;
                    invoice.ContractName = (!string.IsNullOrEmpty(item.CompanyName)) ? item.CompanyName : item.ContractName;
                    invoice.CompanyTaxcode = item.CompanyTaxcode;
                    invoice.Note = item.Notes;
                    // These type combinations carry several rates on one invoice. Each rate with a
                    // nonzero amount gets its own row, built from the header record, in its
                    // bucket. So one invoice can appear in up to five buckets, but never in
                    // InvoiceK.
                    if (item.InvoiceType == 1 && (item.InvoiceTypeType == 2 || item.InvoiceTypeType == 6 || item.InvoiceTypeType == 8 || item.InvoiceTypeType == 12))// hard code
                    {
                        // The test is "nonzero" rather than "positive", so negative amounts, such
                        // as reductions, are still reported and lower the totals.
                        if (AmountNoTax > 0 || AmountNoTax < 0)
                        {
                            var r1 = new InvoiceData(invoice);
                            r1.AmountNoTax = AmountNoTax;
                            r1.AmountTax = 0;
                            AmountNo = AmountNo + AmountNoTax;
                            report.InvoiceNo.Add(r1);
                        }
                        if (AmountNoTax0 > 0 || AmountNoTax0 < 0)
                        {
                            // Tax stays zero for the no-tax and 0% rows; only the 5, 8 and 10 rows
                            // carry a tax amount.
                            var r2 = new InvoiceData(invoice);
                            r2.AmountNoTax = AmountNoTax0;
                            r2.AmountTax = 0;
                            Amount0 = Amount0 + AmountNoTax0;
                            report.Invoice0.Add(r2);
                        }
                        if (AmountNoTax5 > 0 || AmountNoTax5 < 0)
                        {
                            // Example: with AmountNoTax5 = 1,000 and AmountTax5 = 50, a row
                            // 1,000/50 is added to Invoice5, Amount5 grows by 1,000 and AmountTax5
                            // by 50.
                            var r3 = new InvoiceData(invoice);
                            r3.AmountNoTax = AmountNoTax5;
                            r3.AmountTax = AmountTax51;
                            Amount5 = Amount5 + AmountNoTax5;
                            AmountTax5 = AmountTax5 + AmountTax51;
                            report.Invoice5.Add(r3);
                        }
                        if (AmountNoTax8 > 0 || AmountNoTax8 < 0)
                        {
                            var r4 = new InvoiceData(invoice);
                            r4.AmountNoTax = AmountNoTax8;
                            r4.AmountTax = AmountTax81;
                            Amount8 = Amount8 + AmountNoTax8;
                            AmountTax8 = AmountTax8 + AmountTax81;
                            report.Invoice8.Add(r4);
                        }
                        if (AmountNoTax10 > 0 || AmountNoTax10 < 0)
                        {
                            var r5 = new InvoiceData(invoice);
                            r5.AmountNoTax = AmountNoTax10;
                            r5.AmountTax = AmountTax101;
                            Amount10 = Amount10 + AmountNoTax10;
                            AmountTax10 = AmountTax10 + AmountTax101;
                            report.Invoice10.Add(r5);
                        }

                    }
                    else
                    {
                        // On the single-rate path the whole chosen amount goes into exactly one
                        // bucket, selected by item.Tax. An invoice whose Tax matches none of -2,
                        // -1, 0, 5, 8 or 10 is added to no bucket and to no total.
                        invoice.AmountNoTax = TotalMoney;
                        // Each matched branch ends with continue, so no later Tax check runs for
                        // that invoice.
                        if (item.Tax == -2)
                        {
                            invoice.AmountTax = 0;
                            report.InvoiceK.Add(invoice);
                            AmountK = AmountK + TotalMoney;
                            continue;
                        }
                        if (item.Tax == -1)
                        {
                            invoice.AmountTax = 0;
                            report.InvoiceNo.Add(invoice);
                            AmountNo = AmountNo + TotalMoney;
                            continue;
                        }
                        if (item.Tax == 0)
                        {
                            invoice.AmountTax = 0;
                            report.Invoice0.Add(invoice);
                            Amount0 = Amount0 + TotalMoney;
                            continue;
                        }
                        if (item.Tax == 5)
                        {
                            // For taxed rates the row's tax is the invoice's whole MoneyTax, and
                            // it is added to that rate's tax total.
                            invoice.AmountTax = MoneyTax;
                            report.Invoice5.Add(invoice);
                            Amount5 = Amount5 + TotalMoney;
                            AmountTax5 = AmountTax5 + MoneyTax;
                            continue;
                        }
                        if (item.Tax == 8)//8
                        {
                            invoice.AmountTax = MoneyTax;
                            report.Invoice8.Add(invoice);
                            Amount8 = Amount8 + TotalMoney;
                            AmountTax8 = AmountTax8 + MoneyTax;
                            continue;
                        }
                        if (item.Tax == 10)
                        {
                            invoice.AmountTax = MoneyTax;
                            report.Invoice10.Add(invoice);
                            Amount10 = Amount10 + TotalMoney;
                            AmountTax10 = AmountTax10 + MoneyTax;
                        }

                    }
                }

                report.TotalAmountK = AmountK;
                report.TotalAmountNo = AmountNo;
                report.TotalAmount0 = Amount0;
                report.TotalAmount5 = Amount5;
                report.TotalAmount8 = Amount8;
                report.TotalAmount10 = Amount10;

                report.TotalAmountTax5 = AmountTax5;
                report.TotalAmountTax8 = AmountTax8;
                report.TotalAmountTax10 = AmountTax10;
                // The grand untaxed total adds all six buckets. The grand tax total adds only the
                // 5, 8 and 10 buckets, since the other buckets add nothing to any tax total.
                report.TotalAmount = AmountNo + Amount0 + Amount5 + Amount8 + Amount10 + AmountK;
                report.TotalAmountTax = AmountTax5 + AmountTax8 + AmountTax10;

                // Each bucket is replaced by a ToList copy of itself before the report is
                // returned.
                report.InvoiceK = report.InvoiceK.ToList();
                report.InvoiceNo = report.InvoiceNo.ToList();
                report.Invoice0 = report.Invoice0.ToList();
                report.Invoice5 = report.Invoice5.ToList();
                report.Invoice8 = report.Invoice8.ToList();
                report.Invoice10 = report.Invoice10.ToList();
                return report;
            }
            // Callers must handle null here, because an empty result produces no report object.
            return null;
        }

    }
}
