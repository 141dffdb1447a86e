/*
 * Builds a filtered, paged query of issued notices for one customer, each left-joined to its
 * invoice template to pick up the template code and type. Notice filters apply before the join and
 * template and symbol filters after it. The total is counted before paging, and the rows come back
 * as a deferred query that runs only when enumerated.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Data.Entity;
using System.Linq;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        /// <summary>
        /// Báo cáo vé
        /// </summary>
        /// <param name="total"></param>
        /// <param name="skip"></param>
        /// <param name="take"></param>
        /// <param name="customerId"></param>
        /// <param name="branchId"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <param name="temptcode"></param>
        /// <param name="symbol"></param>
        /// <param name="searchByFormatYear"></param>
        /// <returns></returns>
        public IQueryable<PreciousReportModel> GetPreciousReport(out int total,
                                                         int skip = 0,
                                                         int take = 0,
                                                         int customerId = 0,
                                                         int branchId = 0,
                                                         DateTime? fromDate = null,
                                                         DateTime? toDate = null,
                                                         string temptcode = "",
                                                         string symbol = "",
                                                         string searchByFormatYear = ""
                                                         )
        {
            // Keeps only rows for this customerId whose Status is not 3; a customerId of 0 is
            // matched literally rather than meaning any customer.
            var queryNoticeissued = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId && e.Status != 3).AsNoTracking();
            // A branchId of zero or less keeps every branch of the customer.
            if (branchId > 0)
            {
                queryNoticeissued = queryNoticeissued.Where(e => e.BranchId == branchId).AsNoTracking();
            }

            // Left join, so a notice with no matching template still appears, with TemptCode and
            // InvoiceTemptType set to empty strings.
            var query = from notice in queryNoticeissued.AsNoTracking()
                        join _customerSample in invoiceTemptDAL.GetAll() on notice.IvoiceTemptId equals _customerSample.Id into _customerSamples
                        from _customerSample in _customerSamples.DefaultIfEmpty()
                        select new PreciousReportModel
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

            // Since notices without a template carry an empty TemptCode, any non-empty temptcode
            // filter drops them.
            if (!string.IsNullOrEmpty(temptcode))
            {
                query = query.Where(e => e.TemptCode == temptcode).AsNoTracking();
            }

            if (!string.IsNullOrEmpty(symbol))
            {
                query = query.Where(e => e.Symbol == symbol).AsNoTracking();
            }

            if (!string.IsNullOrEmpty(searchByFormatYear))
            {
                // Compares the two characters after the first one, so a Symbol of "X19Y" yields
                // "19".
                query = query.Where(e => e.Symbol.Substring(1, 2) == searchByFormatYear);
            }

            // The ordering must come before Skip, because LINQ to Entities rejects Skip on an
            // unordered query.
            query = query.OrderBy(e => e.InvoiceTemptType);
            // Runs a separate count right away, after all filters but before paging, so total
            // reports every matching row rather than the page size.
            total = query.AsNoTracking().Select(report => report.Id).Count();
            if (skip > 0)
            {
                query = query.AsNoTracking().Skip(skip);
            }

            // A take of zero or less returns all rows from the skip position onward.
            if (take > 0)
            {
                query = query.AsNoTracking().Take(take);
            }

            return query;
        }
    }
}
