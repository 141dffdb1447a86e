/*
 * Builds report queries over sent-email history. Each history row is left-joined to its invoice
 * and projected into a ReportSendMailModel, then filtered by customer scope, branch, template
 * code, symbol, send date or invoice number, and sorted. The admin method scopes to one customer
 * and can page the result. The user method picks its customer scope from the lists it is given and
 * returns the query without paging. Both run only a count query before returning, and fill total
 * before any Skip or Take.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        /// <summary>
        /// Lấy danh sách thống kê email đã gửi(admin)
        /// </summary>
        public IQueryable<ReportSendMailModel> GetReportSendMailWithPaging(out int total, int skip = 0, int take = 0, int customerId = 0, int branchId = 0,DateTime? fromDate = null, DateTime? toDate = null,
            string temptCode = "", string symbol = "", int invoiceNumber = 0)
        {
            var historyEmailModels = historySendEmaillDAL.GetAll().AsNoTracking();
            var invoices = invoiceDAL.GetAll().AsNoTracking();
            // The group join with DefaultIfEmpty keeps history rows that have no matching invoice.
            // For those rows the invoice fields fall back to empty strings or 0.
            var result = from historySendEmail in historyEmailModels.AsNoTracking()
                         join _invoices in invoices.AsNoTracking() on historySendEmail.InvoiceId equals _invoices.Id
                             into _invoiceGroup
                         from _invoice in _invoiceGroup.DefaultIfEmpty()
                         select new ReportSendMailModel()
                         {
                             // HistoryInvoiceNumber is the number stored on the history row,
                             // defaulting to 0. InvoiceNumber further down comes from the joined
                             // invoice. A missing Status is reported as 1.
                             Id = historySendEmail.Id,
                             Receiver = historySendEmail.Receiver,
                             BCC = historySendEmail.Bcc,
                             CC = historySendEmail.Cc,
                             CustomerName = historySendEmail.CustomerName,
                             HistoryInvoiceNumber = historySendEmail.InvoiceNumber ?? 0,
                             DateSend = historySendEmail.DateSend,
                             Status = historySendEmail.Status ?? 1,
                             Message = historySendEmail.Message,
                             Error = historySendEmail.Error,
                             Symbol = _invoice != null ? _invoice.Symbol : string.Empty,
                             TemptCode = _invoice != null ? _invoice.TemptCode : string.Empty,
                             InvoiceNumber = _invoice != null ? _invoice.InvoiceNumber : 0,
                             BranchId = _invoice != null ? _invoice.BranchId : 0,
                             CustomerID = _invoice != null ? _invoice.CustomerID : 0,
                             DateofInvoice = _invoice.DateofInvoice,
                             ContractName = _invoice != null ? _invoice.ContractName : string.Empty,
                             CompanyName = _invoice != null ? _invoice.CompanyName : string.Empty
                         };

            // The customer filter is applied even when customerId is left at its default of 0. In
            // that case only rows whose projected CustomerID is 0 remain, which includes history
            // rows with no invoice.
            result = result.AsNoTracking().Where(e => e.CustomerID == customerId);
            if (branchId > 0)
                result = result.AsNoTracking().Where(e => e.BranchId == branchId);
            if (!string.IsNullOrEmpty(temptCode))
                result = result.AsNoTracking().Where(e => e.TemptCode == temptCode);
            if (!string.IsNullOrEmpty(symbol))
                result = result.AsNoTracking().Where(e => e.Symbol == symbol);
            // The send-date range applies only when no invoice number is given. For example, with
            // invoiceNumber 15 and a fromDate set, fromDate is ignored and the rows for invoice 15
            // are returned whatever their send date.
            if (fromDate.HasValue && invoiceNumber < 1)
                result = result.AsNoTracking().Where(e => e.DateSend >= fromDate);
            if (toDate.HasValue && invoiceNumber < 1)
                result = result.AsNoTracking().Where(e => e.DateSend <= toDate);
            // This compares the joined invoice's number, not HistoryInvoiceNumber. History rows
            // without an invoice project 0 and never match a positive number.
            if (invoiceNumber > 0)
                result = result.AsNoTracking().Where(e => e.InvoiceNumber == invoiceNumber);

            // Rows are sorted by invoice date with the time part dropped, then by symbol, then by
            // number. Entity Framework needs an ordered query before Skip, so this must come
            // before the paging below.
            result = result.AsNoTracking()
                .OrderBy(report => DbFunctions.TruncateTime(report.DateofInvoice))
                .ThenBy(report => report.Symbol)
                .ThenBy(report => report.InvoiceNumber);

            // The count runs before Skip and Take, so total is the number of all matching rows,
            // not the size of the page.
            total = result.AsNoTracking().Select(report => report.Id).Count();

            // A skip or take of 0 turns that step off. With the defaults, every matching row is
            // returned.
            if (skip > 0)
                result = result.AsNoTracking().Skip(skip);

            if (take > 0)
                result = result.AsNoTracking().Take(take);
            return result.AsNoTracking();
        }

        /// <summary>
        /// Lấy danh sách thống kê email đã gửi
        /// </summary>
        public IQueryable<ReportSendMailModel> UserReportGetReportSendMail(out int total, List<int?> customerIdsParent = null, List<int?> customerIdsHaveBranch = null, 
            List<int> branchIds = null, int branchId = 0, DateTime? fromDate = null, DateTime? toDate = null, string temptCode = "", string symbol = "", int invoiceNumber = 0)
        {
            var historyEmailModels = historySendEmaillDAL.GetAll().AsNoTracking();
            var invoices = invoiceDAL.GetAll().AsNoTracking();
            var result = (from historySendEmail in historyEmailModels.AsNoTracking()
                         join _invoices in invoices.AsNoTracking() on historySendEmail.InvoiceId equals _invoices.Id
                             into _invoiceGroup
                         from _invoice in _invoiceGroup.DefaultIfEmpty()
                         select new ReportSendMailModel()
                         {
                             Id = historySendEmail.Id,
                             Receiver = historySendEmail.Receiver,
                             BCC = historySendEmail.Bcc,
                             CC = historySendEmail.Cc,
                             CustomerName = historySendEmail.CustomerName,
                             HistoryInvoiceNumber = historySendEmail.InvoiceNumber ?? 0,
                             DateSend = historySendEmail.DateSend,
                             Status = historySendEmail.Status ?? 1,
                             Message = historySendEmail.Message,
                             Error = historySendEmail.Error,
                             Symbol = _invoice != null ? _invoice.Symbol : string.Empty,
                             TemptCode = _invoice != null ? _invoice.TemptCode : string.Empty,
                             InvoiceNumber = _invoice != null ? _invoice.InvoiceNumber : 0,
                             BranchId = _invoice != null ? _invoice.BranchId : 0,
                             CustomerID = _invoice != null ? _invoice.CustomerID : 0,
                             DateofInvoice = _invoice.DateofInvoice,
                             ContractName = _invoice != null ? _invoice.ContractName : string.Empty,
                             CompanyName = _invoice != null ? _invoice.CompanyName : string.Empty
                         });

            // The parent customer list takes priority. Otherwise a row must match both a customer
            // in customerIdsHaveBranch and a branch in branchIds, where a null BranchId compares
            // as 0. With neither list filled, only rows whose CustomerID is 0 are kept.
            if (customerIdsParent != null && customerIdsParent.Count > 0)
                result = result.AsNoTracking().Where(e => customerIdsParent.Contains(e.CustomerID));
            else if (customerIdsHaveBranch != null && customerIdsHaveBranch.Count > 0)
                result = result.AsNoTracking().Where(e => customerIdsHaveBranch.Contains(e.CustomerID) && branchIds.Contains(e.BranchId ?? 0));
            else
                result = result.AsNoTracking().Where(e => e.CustomerID == 0);

            // A positive branchId narrows the result after the scope filter, whichever scope
            // branch was taken.
            if (branchId > 0)
                result = result.AsNoTracking().Where(e => e.BranchId == branchId);
            if (!string.IsNullOrEmpty(temptCode))
                result = result.AsNoTracking().Where(e => e.TemptCode == temptCode);
            if (!string.IsNullOrEmpty(symbol))
                result = result.AsNoTracking().Where(e => e.Symbol == symbol);
            // As in the admin method, a positive invoiceNumber overrides the send-date range.
            if (fromDate.HasValue && invoiceNumber < 1)
                result = result.AsNoTracking().Where(e => e.DateSend >= fromDate);
            if (toDate.HasValue && invoiceNumber < 1)
                result = result.AsNoTracking().Where(e => e.DateSend <= toDate);
            if (invoiceNumber > 0)
                result = result.AsNoTracking().Where(e => e.InvoiceNumber == invoiceNumber);
            
            // Same ordering as the admin method: truncated invoice date, then symbol, then invoice
            // number.
            result = result.AsNoTracking()
                .OrderBy(report => DbFunctions.TruncateTime(report.DateofInvoice))
                .ThenBy(report => report.Symbol)
                .ThenBy(report => report.InvoiceNumber);
            
            // This method has no skip or take parameters. The count covers every matching row, and
            // the whole ordered query is returned for the caller to page.
            total = result.AsNoTracking().Select(report => report.Id).Count();
            return result.AsNoTracking();
        }
    }
}
