/*
 * Builds the replaced-invoice report for one customer: filters invoices by date range, status and
 * change flag, then optionally by template or notice. Matching rows are projected into report
 * models in one query. Notices, templates, payment terms and users are then loaded in bulk, once
 * each, keyed by the ids found in the results. The loop joins them in memory, pads invoice numbers
 * and sets the status label. Results are sorted by template code and then invoice number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Library;
using Einvoince.DAL;
using Einvoince.Domain;
using AutoMapper;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        public List<RptInvoiceModel> ReportReplacedInvoice(DateTime? fromdate, DateTime? todate, int customerid, int temptcodeid = 0, int symbolid = 0)
        {
            // Null bounds leave that side of the date range open, and both bounds are inclusive.
            // Status 2 or 4 rows are kept only with IsChange 1 or 2, while status 6 rows are kept
            // whatever their IsChange.
            var q = invoiceDAL.GetAll().Where(e => e.CustomerID == customerid && (fromdate == null || fromdate <= e.DateofInvoice) && (todate == null || e.DateofInvoice <= todate) && (
                                                        (((e.Status == 2 || e.Status == 4) && (e.IsChange == 1 || e.IsChange == 2)) || e.Status.Equals(6))));
            if (temptcodeid > 0)
            {
                // A zero or negative temptcodeid skips this filter. Otherwise only invoices issued
                // under notices that use that template for this customer remain.
                int[] noticIds = noticeissuedDAL.GetAll().Where(e => e.IvoiceTemptId == temptcodeid && e.CustomerId == customerid).Select(e => e.Id).ToArray();
                q = q.Where(e => noticIds.Contains((int)e.NoticeissuedId));
            }
            if (symbolid > 0)
            {
                // symbolid is compared against the invoice's notice id, so it selects one notice
                // directly.
                q = q.Where(e => e.NoticeissuedId == symbolid);
            }

            var data = q.Select(e => new RptInvoiceModel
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
                Id = e.Id,
            }).ToList();

            var noticids = data.Select(e => e.NoticeissuedId).Distinct().ToArray();
            // Notices are fetched with the result ids plus this customer's status 2 notices dated
            // before todate, so the in-memory lookup below can resolve symbols and templates
            // without further queries.
            var notices = noticeissuedDAL.GetAll().Where(e => noticids.Contains(e.Id) || (e.CustomerId == customerid && e.NoticeissuedDate < todate && e.Status == 2)).Select(e => new
            {
                e.Id,
                e.FromNumber,
                e.ToNumber,
                e.Number,
                e.NumberDelete,
                e.IvoiceTemptId,
                e.Symbol,
                e.NoticeissuedChangeId,
            }).ToList();
            int[] sampleIds = notices.Select(e => e.IvoiceTemptId).Distinct().ToArray();

            var samples = invoiceTemptDAL.GetAll().Where(e => sampleIds.Contains(e.Id)).ToList();

            // Codes are collected first so the payment terms lookup is a single query; codes with
            // no match keep their raw value in the report.
            List<String> paymentTemCodes = data.Select(e => e.PaymentTerm).Distinct().ToList();
            var paymentTemps = paymentTermsDAL.GetAll().Where(e => paymentTemCodes.Contains(e.PaymentTermCode)).Select(e => new
            {
                e.PaymentTermName,
                e.PaymentTermCode,
            }).ToList();

            int?[] userids = data.Select(e => e.CreateBy).Distinct().ToArray();
            var users = userDAL.GetAll().Where(e => userids.Contains(e.Id)).Select(e => new
            {
                e.Id,
                e.UserName,
            }).ToList();

            foreach (RptInvoiceModel invoice in data)
            {
                if (invoice != null)
                {
                    // iss starts as one zero and the loop adds 6 - i more when i is below 6. For
                    // "123", i = 3 adds three zeros, giving "0000123". A number of 7 or more
                    // digits still gets one leading zero.
                    int i = invoice.InvoiceNumber.ToString().Length;
                    var iss = "0";
                    for (int j = 1; j < 7 - i; j++)
                    {
                        iss += "0";
                    }
                    invoice.InvoiceNumber = iss + invoice.InvoiceNumber;

                    var payment = paymentTemps.FirstOrDefault(e => e.PaymentTermCode == invoice.PaymentTerm);
                    if (payment != null)
                    {
                        invoice.PaymentTerm = payment.PaymentTermName;
                    }
                    //1 : invoice bi thay the
                    //2 : invoice thay the
                    if (invoice.Status == 2 || invoice.Status == 4)
                    {
                        if (invoice.IsChange != null && invoice.IsChange == 1)
                        {
                            invoice.TinhTrang = "Bị thay thế";
                        }
                        else if (invoice.IsChange != null && invoice.IsChange == 2)
                        {
                            invoice.TinhTrang = "Thay thế";
                        }
                    }
                    else if (invoice.Status == 6)
                    {
                        if (invoice.IsChange != null && invoice.IsChange == 1)
                        {
                            invoice.TinhTrang = "Bị thay thế";
                        }
                        else if (invoice.IsChange != null && invoice.IsChange == 2)
                        {
                            invoice.TinhTrang = "Thay thế";
                        }
                    }

                    // When no notice matches, Symbol and TemptCode stay unset. TemptCode is also
                    // left unset when the notice's template is missing.
                    var notice = notices.FirstOrDefault(e => e.Id == invoice.NoticeissuedId);
                    if (notice != null)
                    {
                        invoice.Symbol = notice.Symbol;
                        var sample = samples.FirstOrDefault(e => e.Id == notice.IvoiceTemptId);
                        if (sample != null)
                        {
                            invoice.TemptCode = sample.TemptCode;
                        }
                    }
                    var user = users.FirstOrDefault(e => e.Id == invoice.CreateBy);
                    if (user != null)
                    {
                        invoice.UserName = user.UserName;
                    }
                }
            }

            // The ordering runs in memory on the padded strings. Numbers of up to six digits are
            // all padded to seven characters, so their string order follows numeric order within
            // each template code.
            return data.OrderBy(e => e.TemptCode).ThenBy(e => e.InvoiceNumber).ToList();
        }
    }
}
