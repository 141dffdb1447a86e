/*
 * Builds the adjusted-invoice report for one customer by filtering invoices on date range, status
 * and adjustment flag, optionally narrowing them to one template or one notice, and projecting
 * them into RptInvoiceModel rows. Related notices, templates, payment terms, adjustment links and
 * users are then loaded in separate queries, keyed by ids collected from those rows. Each row is
 * filled from these in-memory lookups, so the loop does not query per invoice. Decrease
 * adjustments are sign-flipped, and the result is sorted by template code and padded invoice
 * number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Concurrent;
using System.Data;
using Einvoince.Domain;
using Library;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        /// <summary>
        /// A null date leaves that end of the range open, and a temptcodeid or symbolid of zero or
        /// less skips its filter. Labels, symbols, template codes, payment term names and user
        /// names are filled only where a matching record is found.
        /// </summary>
        public List<RptInvoiceModel> ReportAdjustedInvoice(DateTime? fromdate, DateTime? todate, int customerid, int temptcodeid = 0, int symbolid = 0)
        {
            // Multiplier for the money totals of decrease adjustments, so they show as negative
            // amounts in the report.
            int x = -1;
            // && binds tighter than ||, so status 3 invoices are kept whatever their IsAdjusted
            // value, while status 2 and 4 need IsAdjusted of 1 or 2. The customer and date
            // conditions apply to every status.
            var datas = invoiceDAL.GetAll().Where(e => e.CustomerID == customerid && (fromdate == null || fromdate <= e.DateofInvoice) && (todate == null || e.DateofInvoice <= todate)
                 && ((e.Status == 2 || e.Status == 4) && (e.IsAdjusted == 1 || e.IsAdjusted == 2) || e.Status.Equals(3)));
            if (temptcodeid > 0)
            {
                // The template filter works through notices: the ids of this customer's notices
                // using the template are collected, then invoices are kept only if their
                // NoticeissuedId is among them.
                var noticIds = noticeissuedDAL.GetAll().Where(e => e.IvoiceTemptId == temptcodeid && e.CustomerId == customerid).Select(e => e.Id).ToArray();
                datas = datas.Where(e => noticIds.Contains(e.NoticeissuedId));
            }

            if (symbolid > 0)
            {
                // symbolid is compared with NoticeissuedId, so it selects a single notice.
                datas = datas.Where(e => e.NoticeissuedId == symbolid);
            }

            // ToList ends the invoice query; everything after this point reads or edits these
            // in-memory rows.
            var list = datas.Select(e => new RptInvoiceModel
            {
                InvoiceNumber = e.InvoiceNumber.ToString(),
                DateofInvoice = e.DateofInvoice,
                CompanyTaxcode = e.CompanyTaxcode,
                Status = e.Status,
                TotalMoneyNoTax = e.TotalMoneyNoTax,
                MoneyTax = e.MoneyTax,
                TotalMoney = e.TotalMoney,
                CompanyName = e.CompanyName,
                CompanyAdd = e.CompanyAdd,
                PaymentTerm = e.PaymentTerm,
                OtherCharges = e.OtherCharges,
                OtherTax = e.OtherTax,
                Tax = e.Tax,
                ContractName = e.ContractName,
                ContentInvoiceDelete = e.ContentInvoiceDelete,
                ServiceCharge = e.ServiceCharge,
                ServiceTax = e.ServiceTax,
                ServiceAmountTax = e.ServiceAmountTax,
                TotalServiceAmount = e.TotalServiceAmount,
                TotalAmount = e.TotalAmount,
                NoticeissuedId = e.NoticeissuedId,
                CreateBy = e.CreateBy,
                IsAdjusted = e.IsAdjusted,
                IsChange = e.IsChange,
                Id = e.Id
            }).ToList();


            var noticids = list.Select(e => e.NoticeissuedId).Distinct().ToArray();
            // Besides the notices used by the rows, this also loads the customer's status 2
            // notices dated before todate. The loop only looks up notices by each row's own
            // NoticeissuedId.
            var notices = noticeissuedDAL.GetAll()
                .Where(e => noticids.Contains(e.Id) || (e.CustomerId == customerid && e.NoticeissuedDate < todate && e.Status == 2))
                .Select(e => new
                {
                    e.Id,
                    e.FromNumber,
                    e.ToNumber,
                    e.Number,
                    e.NumberDelete,
                    e.IvoiceTemptId,
                    e.Symbol,
                    e.NoticeissuedChangeId
                }).ToList();

            // Template ids come from the notices, so a row reaches its template as invoice, then
            // notice, then template.
            var sampleIds = notices.Select(e => e.IvoiceTemptId).Distinct().ToArray();
            var sampleinvoices = invoiceTemptDAL.GetAll().Where(e => sampleIds.Contains(e.Id)).ToList();

            // These codes are replaced by payment term names in the loop; a row whose code has no
            // match keeps the code.
            var paymentTemCodes = list.Select(e => e.PaymentTerm).Distinct().ToList();
            var paymentTerms = paymentTermsDAL.GetAll().Where(e => paymentTemCodes.Contains(e.PaymentTermCode))
                .Select(e => new
                {
                    e.PaymentTermName,
                    e.PaymentTermCode
                }).ToList();

            var invoiceids = list.Select(e => e.Id).ToList();

            // Links are fetched where the row's id is on either side. The loop matches them by
            // InvoiceId for IsAdjusted 1 and by AdjustedInvoiceId for IsAdjusted 2.
            var adjustedInvoices = adjustedInvoiceDAL.GetAll().Where(e => (invoiceids.Contains(e.AdjustedInvoiceId) || invoiceids.Contains(e.InvoiceId)) && e.CustomerID == customerid)
           .Select(e => new
           {
               e.InvoiceId,
               e.AdjustedInvoiceId,
               e.Type
           }).ToArray();

            var userids = list.Select(e => e.CreateBy).Distinct().ToArray();
            var users = userDAL.GetAll().Where(e => userids.Contains(e.Id)).Select(e => new
            {
                e.Id,
                e.UserName
            }).ToList();

            foreach (var invoice in list)
            {
                if (invoice != null)
                {
                    // Pads the number with leading zeros. For example, "123" has length 3, so the
                    // loop adds three zeros to the starting "0", giving "0000123". Numbers of one
                    // to six digits all become seven characters, and longer ones still get one
                    // zero.
                    string temptInvoiceNumber = "0";
                    var invoiceLength = invoice.InvoiceNumber.ToString().Length;
                    for (int i = 1; i < 7 - invoiceLength; i++)
                    {
                        temptInvoiceNumber += "0";
                    }
                    invoice.InvoiceNumber = temptInvoiceNumber + invoice.InvoiceNumber;

                    var paymentTerm = paymentTerms.FirstOrDefault(e => e.PaymentTermCode == invoice.PaymentTerm);
                    if (paymentTerm != null) invoice.PaymentTerm = paymentTerm.PaymentTermName;

                    // Type 1, 2 and 3 each set one label. Any other Type, or no matching link,
                    // leaves TinhTrang unset, and with several links the first match wins.
                    if (invoice.Status == 2 || invoice.Status == 4)
                    {
                        if (invoice.IsAdjusted != null && invoice.IsAdjusted == 1)
                        {
                            var invoiceAdjusted = adjustedInvoices.FirstOrDefault(e => e.InvoiceId == invoice.Id);
                            if (invoiceAdjusted != null)
                            {
                                if (invoiceAdjusted.Type == 1) invoice.TinhTrang = "Bị điều chỉnh tăng";
                                if (invoiceAdjusted.Type == 2) invoice.TinhTrang = "Bị điều chỉnh giảm";
                                if (invoiceAdjusted.Type == 3) invoice.TinhTrang = "Bị điều chỉnh thông tin";
                            }
                        }

                        // IsAdjusted 2 rows take labels without the "Bị" prefix, found through
                        // AdjustedInvoiceId rather than InvoiceId.
                        if (invoice.IsAdjusted != null && invoice.IsAdjusted == 2)
                        {
                            var invoiceAdjusted = adjustedInvoices.FirstOrDefault(e => e.AdjustedInvoiceId == invoice.Id);
                            if (invoiceAdjusted != null)
                            {
                                if (invoiceAdjusted.Type == 1) invoice.TinhTrang = "Điều chỉnh tăng";
                                if (invoiceAdjusted.Type == 2)
                                {
                                    invoice.TinhTrang = "Điều chỉnh giảm";

                                    // Only Type 2 links on an IsAdjusted 2 row are negated, so a
                                    // TotalMoney of 500000 is reported as -500000.
                                    invoice.TotalMoneyNoTax = invoice.TotalMoneyNoTax * x;
                                    invoice.MoneyTax = invoice.MoneyTax * x;
                                    invoice.TotalMoney = invoice.TotalMoney * x;
                                }
                                if (invoiceAdjusted.Type == 3) invoice.TinhTrang = "Điều chỉnh thông tin";
                            }
                        }
                    }
                    else if (invoice.Status == 3)
                    {
                        if (invoice.IsAdjusted != null && invoice.IsAdjusted == 2)
                        {
                            var invoiceAdjusted = adjustedInvoices.FirstOrDefault(e => e.AdjustedInvoiceId == invoice.Id);
                            if (invoiceAdjusted != null)
                            {
                                if (invoiceAdjusted.Type == 1) invoice.TinhTrang = "Điều chỉnh tăng";
                                if (invoiceAdjusted.Type == 2)
                                {
                                    invoice.TinhTrang = "Điều chỉnh giảm";

                                    invoice.TotalMoneyNoTax = invoice.TotalMoneyNoTax * x;
                                    invoice.MoneyTax = invoice.MoneyTax * x;
                                    invoice.TotalMoney = invoice.TotalMoney * x;
                                }
                                if (invoiceAdjusted.Type == 3) invoice.TinhTrang = "Điều chỉnh thông tin";
                            }

                        }

                        if (invoice.IsAdjusted != null && invoice.IsAdjusted == 1)
                        {
                            var invoiceAdjusted = adjustedInvoices.FirstOrDefault(e => e.InvoiceId == invoice.Id);
                            if (invoiceAdjusted != null)
                            {
                                if (invoiceAdjusted.Type == 1) invoice.TinhTrang = "Bị điều chỉnh tăng";
                                if (invoiceAdjusted.Type == 2) invoice.TinhTrang = "Bị điều chỉnh giảm";
                                if (invoiceAdjusted.Type == 3) invoice.TinhTrang = "Bị điều chỉnh thông tin";
                            }
                        }
                    }


                    // If the notice or its template is not found, Symbol or TemptCode stays null.
                    var notice = notices.FirstOrDefault(e => e.Id == invoice.NoticeissuedId);
                    if (notice != null)
                    {
                        invoice.Symbol = notice.Symbol;

                        var template = sampleinvoices.FirstOrDefault(e => e.Id == notice.IvoiceTemptId);
                        if (template != null) invoice.TemptCode = template.TemptCode;
                    }
                    // The creator's user name is filled only when CreateBy matches a loaded user.
                    var user = users.FirstOrDefault(e => e.Id == invoice.CreateBy);
                    if (user != null) invoice.UserName = user.UserName;
                }
            }
            // InvoiceNumber is compared as a string, which follows numeric order only because
            // padding gives numbers of up to six digits the same length. Rows with a null
            // TemptCode sort first.
            return list.OrderBy(e => e.TemptCode).ThenBy(e => e.InvoiceNumber).ToList();
        }
    }
}
