/*
 * Builds the figures for an invoice-usage summary report. One method returns a filtered, ordered
 * query of issued notices, left-joined to their invoice templates, along with a row count. The
 * other methods compute statistics over invoices that match a template code, a symbol and an
 * inclusive date range: the lowest and highest invoice number, and the count and list of invoices
 * with Status 9 or 5 or with IsChange equal to 1. Each method starts from a DAL GetAll() query and
 * narrows it with chained Where clauses, so the database does the filtering when the result is
 * counted, aggregated or enumerated. GetPreciousReportUserReport and GetMinInvoiceNumberUserReport
 * share one customer-scope rule: a parent id list takes priority over a branch id list, and if
 * neither is given the query keeps only CustomerId 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.Domain;
using AutoMapper;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;
using System.Linq.Expressions;
using System.Transactions;


namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        #region báo cáo tổng hợp tình hình sử dụng hoá đơn khi đăng nhập tại customer

        /// <summary>
        /// Returns a query that has not yet run, while total comes from a separate COUNT query run
        /// inside this method, so the caller can page the returned query against that total.
        /// </summary>
        public IQueryable<PreciousReportModel> GetPreciousReportUserReport(out int total, 
            List<int?> customerIdsParent = null, List<int?> customerIdsHaveBranch = null,List<int> branchIds = null,
            int branchId = 0, DateTime? fromDate = null, DateTime? toDate = null,
            string temptcode = "", string symbol = "",string searchByFormatYear = ""
            )
        {

            // Notices in the Delete status are dropped first, so no scope or filter below can
            // bring them back.
            IQueryable<tblNoticeissued> query = noticeissuedDAL.GetAll()
                    .Where(e=> e.Status != (int)NoticeIssuedStatus.Delete).AsNoTracking();
            // The parent list wins even when customerIdsHaveBranch is also filled, because the
            // branch path is only an else branch.
            if (customerIdsParent != null && customerIdsParent.Count > 0)
            {
                query = query.Where(e => customerIdsParent.Contains(e.CustomerId)).AsNoTracking();
            }
            else if (customerIdsHaveBranch != null && customerIdsHaveBranch.Count > 0)
            {

                // A notice with no branch is compared as branch 0, so it matches only if branchIds
                // contains 0. branchIds is read here, so it must be supplied whenever this path is
                // taken.
                query = query.Where(e => customerIdsHaveBranch.Contains(e.CustomerId) && branchIds.Contains(e.BranchId ?? 0)).AsNoTracking();
            }
            else
            {
                // With no customer list, only rows for CustomerId 0 remain, which keeps an
                // unscoped call from returning every customer's notices.
                query = query.Where(e => e.CustomerId == 0).AsNoTracking();
            }
            if (branchId > 0)
            {
                // A positive branchId narrows further on top of whichever customer scope was
                // chosen above.
                query = query.Where(e => e.BranchId == branchId).AsNoTracking();
            }
            var customerSamples = invoiceTemptDAL.GetAll();
            // The left join keeps notices whose IvoiceTemptId matches no template; those rows get
            // an empty TemptCode and InvoiceTemptType.
            var reports = from notice in query.AsNoTracking()
                          join customerSample in customerSamples on notice.IvoiceTemptId equals customerSample.Id into _customerSamples
                          from _customerSample in _customerSamples.DefaultIfEmpty()
                          select new PreciousReportModel()
                          {
                              Id = notice.Id,
                              Status = notice.Status,
                              FromNumber = notice.FromNumber,
                              ToNumber = notice.ToNumber,
                              Symbol = notice.Symbol,
                              NumberDelete = notice.NumberDelete ?? 0,
                              CurrentNumber = notice.CurrentNumber,
                              TemptCode = _customerSample != null ? _customerSample.TemptCode : string.Empty,
                              InvoiceTemptType = _customerSample != null ? _customerSample.type : string.Empty
                          };
            if (!string.IsNullOrEmpty(temptcode))
            {
                reports = reports.Where(e => e.TemptCode == temptcode).AsNoTracking();
            }
            if (!string.IsNullOrEmpty(symbol))
            {
                reports = reports.Where(e => e.Symbol == symbol).AsNoTracking();
            }

            // Substring(1,2) takes the two characters after the first, so symbol "K24ABC" is
            // compared as "24".
            if (!string.IsNullOrEmpty(searchByFormatYear))
            {
                reports = reports.Where(e => e.Symbol.Substring(1,2) == searchByFormatYear);
            }
            reports = reports.OrderBy(e=> e.InvoiceTemptType);
            // The count projects only Id, so the database counts rows without the join columns;
            // reports itself is still not executed.
            total = reports.AsNoTracking().Select(report => report.Id).Count();
            return reports;
        }

        /// <summary>
        /// Filters on an exact customer, template and symbol, with both dates as inclusive bounds;
        /// branchId 0 means every branch of that customer.
        /// </summary>
        public int GetMinInvoiceNumber(int customerId = 0, int branchId = 0, DateTime? fromDate = null, DateTime? toDate = null, string temptcode = "", string symbol = "")
        {
            IQueryable<tblIvoice> query = invoiceDAL.GetAll().Where
                            (
                            e => e.CustomerID == customerId &&
                            e.TemptCode == temptcode &&
                            e.Symbol == symbol &&
                            e.DateofInvoice >= fromDate &&
                            e.DateofInvoice <= toDate
                            ).AsNoTracking();
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId).AsNoTracking();
            }
            // DefaultIfEmpty(0) makes an empty match return 0 instead of throwing: invoice numbers
            // 5, 7, 9 give 5, and no rows give 0.
            return query.Select(e => e.InvoiceNumber).DefaultIfEmpty(0).Min();
        }
        /// <summary>
        /// Uses the same filters as GetMinInvoiceNumber, so the two results form the used number
        /// range; numbers 5, 7, 9 give 9.
        /// </summary>
        public int GetMaxInvoiceNumber(int customerId = 0, int branchId = 0, DateTime? fromDate = null, DateTime? toDate = null, string temptcode = "", string symbol = "")
        {
            IQueryable<tblIvoice> query = invoiceDAL.GetAll().Where
                            (
                            e => e.CustomerID == customerId &&
                            e.TemptCode == temptcode &&
                            e.Symbol == symbol &&
                            e.DateofInvoice >= fromDate &&
                            e.DateofInvoice <= toDate 
                            ).AsNoTracking();
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId).AsNoTracking();
            }
            return query.Select(e => e.InvoiceNumber).DefaultIfEmpty(0).Max();
        }
        /// <summary>
        /// An invoice that meets more than one of the Status or IsChange conditions is still
        /// counted only once, because the conditions are OR-ed in a single predicate.
        /// </summary>
        public int CountDeleteInvoice(int customerId = 0, int branchId = 0, DateTime? fromDate = null, DateTime? toDate = null, string temptcode = "", string symbol = "")
        {
            IQueryable<tblIvoice> query = invoiceDAL.GetAll().Where
                            (
                            e => e.CustomerID == customerId &&
                            e.TemptCode == temptcode &&
                            e.Symbol == symbol &&
                            e.DateofInvoice >= fromDate &&
                            e.DateofInvoice <= toDate &&
                            (e.Status == 9 || e.IsChange == 1 || e.Status == 5)
                            ).AsNoTracking();
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId).AsNoTracking();
            }
            return query.Count();
        }

        /// <summary>
        /// Uses exactly the same predicate as CountDeleteInvoice, so the array length equals that
        /// count when both are read against the same data. No ordering is applied, so the numbers
        /// come back in database order.
        /// </summary>
        public int[] GetDeleteInvoiceNumbers(int customerId = 0, int branchId = 0, DateTime? fromDate = null, DateTime? toDate = null, string temptcode = "", string symbol = "")
        {
            IQueryable<tblIvoice> query = invoiceDAL.GetAll().Where
                            (
                            e => e.CustomerID == customerId &&
                            e.TemptCode == temptcode &&
                            e.Symbol == symbol &&
                            e.DateofInvoice >= fromDate &&
                            e.DateofInvoice <= toDate &&
                            (e.Status == 9 || e.IsChange == 1 || e.Status == 5)
                            ).AsNoTracking();
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId).AsNoTracking();
            }
            return query.Select(e => e.InvoiceNumber).ToArray();
        }
        #endregion
        #region chức năng quản trị max - min của customer, chức năng báo cáo tổng hợp khi đăng nhập bằng bench
        /// <summary>
        /// Gives the same result as GetMinInvoiceNumber, but the customer comes from the shared
        /// scope rule instead of a single customerId.
        /// </summary>
        public int GetMinInvoiceNumberUserReport(List<int?> customerIdsParent = null, List<int?> customerIdsHaveBranch = null, List<int> branchIds = null, int branchId = 0, DateTime? fromDate = null, DateTime? toDate = null, string temptcode = "", string symbol = "")
        {
            IQueryable<tblIvoice> query = invoiceDAL.GetAll().Where
                (
                  e =>
                  e.TemptCode == temptcode &&
                  e.Symbol == symbol &&
                   e.DateofInvoice >= fromDate &&
                   e.DateofInvoice <= toDate 
                ).AsNoTracking();
            if (customerIdsParent != null && customerIdsParent.Count > 0)
            {
                query = query.Where(e => customerIdsParent.Contains(e.CustomerID)).AsNoTracking();
            }
            else if (customerIdsHaveBranch != null && customerIdsHaveBranch.Count > 0)
            {

                query = query.Where(e => customerIdsHaveBranch.Contains(e.CustomerID) && branchIds.Contains(e.BranchId ?? 0)).AsNoTracking();
            }
            else
            {
                query = query.Where(e => e.CustomerID == 0).AsNoTracking();
            }
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId).AsNoTracking();
            }
            // Returns the smallest number across every customer and branch in scope, or 0 when
            // nothing matches.
            return query.Select(e => e.InvoiceNumber).DefaultIfEmpty(0).Min();
        }
        #endregion
    }
}
