/*
 * Builds two invoice reports from the invoice data layers. The revenue report narrows one
 * IQueryable step by step through optional filters and projects it into ReportRevenueModel rows.
 * It counts those rows for the caller and returns the query still deferred, so paging can be
 * applied afterwards. The XKKVCNB report filters one customer's invoices and inner-joins them to
 * their XKKVCBN rows and detail lines. It then materialises one ReportXKKVCNBModel per detail
 * line.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using AutoMapper;
using Einvoince.DAL;
using Library;
using Einvoince.Domain;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        /// <summary>
        /// Each optional filter is skipped at its default (null or empty list, 0, null date, empty
        /// string). Only the status exclusion, the sent-message check, the TemptCode "6" exclusion
        /// and the customer scoping always apply.
        /// </summary>
        public IQueryable<ReportRevenueModel> UserReportReportRevenueModel(out int total, List<int?> customerIdsParent = null, List<int?> customerIdsHaveBranch = null, List<int> branchIds = null, int branchID = 0, DateTime? fromDate = null, DateTime? toDate = null, string temptCode = "", string symbol = "", string companyTaxcode = "", int status = 0)
        {
            //bo qua cac hoa don neu co trang thai nay
            int[] statusNotAllow = new[] { (int)Invoice_Status.Invalid, (int)Invoice_Status.Replaced, (int)Invoice_Status.Waitting_delete_because_draft };
            // Only invoices whose message was sent count, and temptCode and symbol are compared
            // only when a value is given.
            var invoiceQuery =
                invoiceDAL.GetAll().Include(e => e.InvoiceMessage).Where(e => !statusNotAllow.Contains((int)e.Status) && e.InvoiceMessage != null && e.InvoiceMessage.StatusHD == (int)InvoiceMessage_Status.Sent && e.TemptCode != "6" && (string.IsNullOrEmpty(temptCode) || e.TemptCode == temptCode) && (string.IsNullOrEmpty(symbol) || e.Symbol == symbol)).AsNoTracking();
            // Customer scoping follows exactly one branch. Parent customer ids win when given.
            // Otherwise branch customers are narrowed to the given branch ids, with a null
            // BranchId compared as 0. With neither list, only rows whose CustomerID is 0 match.
            if (customerIdsParent != null && customerIdsParent.Count > 0)
            {
                invoiceQuery = invoiceQuery.Where(e => customerIdsParent.Contains(e.CustomerID));
            }
            else if (customerIdsHaveBranch != null && customerIdsHaveBranch.Count > 0)
            {
                invoiceQuery = invoiceQuery.Where(e => customerIdsHaveBranch.Contains(e.CustomerID) && branchIds.Contains(e.BranchId ?? 0));
            }
            else
            {
                invoiceQuery = invoiceQuery.Where(e => e.CustomerID == 0);
            }

            if (branchID > 0)
            {
                invoiceQuery = invoiceQuery.Where(e => e.BranchId == branchID).AsNoTracking();
            }

            if (fromDate.HasValue)
            {
                // Both date bounds here are inclusive, unlike ReportXKKVCNB below, which uses
                // strict bounds.
                invoiceQuery = invoiceQuery.Where(e => e.DateofInvoice >= fromDate).AsNoTracking();
            }

            if (toDate.HasValue)
            {
                invoiceQuery = invoiceQuery.Where(e => e.DateofInvoice <= toDate).AsNoTracking();
            }

            if (!string.IsNullOrEmpty(companyTaxcode))
            {
                invoiceQuery = invoiceQuery.Where(e => e.CompanyTaxcode == companyTaxcode).AsNoTracking();
            }

            // Asking for a status listed in statusNotAllow yields no rows, because the exclusion
            // above still applies.
            if (status > 0)
            {
                invoiceQuery = invoiceQuery.Where(e => e.Status == status).AsNoTracking();
            }

            // For incremental and adjust-increment invoice types, TotalMoneyNoTax is filled from
            // TotalMoneyAfterDiscount; every other type keeps its own TotalMoneyNoTax. Null
            // IsAdjusted and IsChange become 0, and rows are ordered by tax code, then invoice
            // date, then invoice number.
            var query = invoiceQuery.AsNoTracking().Select(
                invoice =>
                new ReportRevenueModel()
                {
                    CompanyName = invoice.CompanyName,
                    CompanyTaxcode = invoice.CompanyTaxcode,
                    ContractName = invoice.ContractName,
                    DateofInvoice = invoice.DateofInvoice,
                    TemptCode = invoice.TemptCode,
                    Symbol = invoice.Symbol,
                    InvoiceNumber = invoice.InvoiceNumber,
                    TotalMoneyNoTax = invoice.InvoiceTypeType == (int?)InvoiceTypeType.IncrementalInvoice || invoice.InvoiceTypeType == (int?)InvoiceTypeType.AdjustIncrementInvoice ? invoice.TotalMoneyAfterDiscount : invoice.TotalMoneyNoTax,
                    MoneyTax = invoice.MoneyTax,
                    TotalMoney = invoice.TotalMoney,
                    Status = invoice.Status,
                    IvoiceUrl = invoice.IvoiceUrl,
                    MoneyCode = invoice.MoneyCode,
                    IsAdjusted = invoice.IsAdjusted ?? 0,
                    IsChange = invoice.IsChange ?? 0

                }).AsNoTracking().OrderBy(e => e.CompanyTaxcode).ThenBy(e => e.DateofInvoice).ThenBy(e => e.InvoiceNumber);
            // Count runs its own database query now, and the returned query runs again when the
            // caller enumerates it. The total and the rows can therefore differ if the data
            // changes in between.
            total = query.AsNoTracking().Count();
            return query.AsNoTracking();
        }
        public List<ReportXKKVCNBModel> ReportXKKVCNB(int CustomerId, DateTime? fd = null, DateTime? td = null, string TemptCode = "", string Symbol = "")
        {
            var invoices = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId);
            // The date range applies only when both ends are given, and both ends are exclusive:
            // an invoice dated exactly fd or td is left out.
            if (fd.HasValue && td.HasValue)
            {
                invoices = invoices.Where(e => e.DateofInvoice > fd && e.DateofInvoice < td);
            }
            if (!string.IsNullOrEmpty(TemptCode))
            {
                invoices = invoices.Where(e => e.TemptCode == TemptCode);
            }
            if (!string.IsNullOrEmpty(Symbol))
            {
                invoices = invoices.Where(e => e.Symbol == Symbol);
            }
            // Any sends a separate query to the database before the main query runs.
            if (invoices.Any(e => e.tblInvoiceXKKVCBN != null))
            {
                invoices = invoices.Include(e => e.tblInvoiceXKKVCBN);
            }
            List<ReportXKKVCNBModel> list = new List<ReportXKKVCNBModel>();
            // Both joins are inner joins, so an invoice with no tblInvoiceXKKVCBN row of the same
            // Id, or with no detail lines, drops out. An invoice with three detail lines gives
            // three rows, each repeating that invoice's TotalMoney and number. A null detail Price
            // becomes 0, and a missing place becomes an empty string.
            var result = from invoice in invoices
                         join IdsXKKVCBN in invoiceXKKVCBNDAL.GetAll() on invoice.Id equals IdsXKKVCBN.Id
                         join detail in invoiceDetailDAL.GetAll() on invoice.Id equals detail.IvoiceId
                         select new
                         {
                             detail.IvoiceId,
                             detail.ProductName,
                             detail.Unit,
                             Price = detail.Price ?? 0,
                             detail.tblInvoiceDetailXKKVCBN.ProductCode,
                             detail.tblInvoiceDetailXKKVCBN.QuantityExport,
                             detail.tblInvoiceDetailXKKVCBN.QuantityImport,
                             invoice.DateofInvoice,
                             invoice.TemptCode,
                             invoice.Symbol,
                             invoice.TotalMoney,
                             invoice.InvoiceNumber,
                             PlaceofImport = invoice.tblInvoiceXKKVCBN != null ? invoice.tblInvoiceXKKVCBN.PlaceofImport : "",
                             PlaceofExport = invoice.tblInvoiceXKKVCBN != null ? invoice.tblInvoiceXKKVCBN.PlaceofExport : ""
                         };
            // Enumerating the result executes the joined query, and each row is copied field by
            // field into a new model.
            foreach (var rs in result)
            {
                var m = new ReportXKKVCNBModel();
                m.DateofInvoice = rs.DateofInvoice;
                m.TemptCode = rs.TemptCode;
                m.Symbol = rs.Symbol;
                m.TotalMoney = rs.TotalMoney;
                m.InvoiceNumber = rs.InvoiceNumber;
                m.ProductName = rs.ProductName;
                m.ProductCode = rs.ProductCode;
                m.Unit = rs.Unit;
                m.Price = rs.Price;
                m.QuantityExport = rs.QuantityExport;
                m.QuantityImport = rs.QuantityImport;
                m.PlaceofImport = rs.PlaceofImport;
                m.PlaceofExport = rs.PlaceofExport;
                list.Add(m);
            }
            return list.ToList();
        }
    }

}
