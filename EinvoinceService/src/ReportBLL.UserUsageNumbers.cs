/*
 * Reports invoice-number usage for a template code and symbol within a date range: the highest
 * number issued, and how many invoices (and which numbers) fall in the deleted-or-changed set.
 * Each method builds the same untracked invoice query: exact TemptCode and Symbol match, inclusive
 * date bounds, a customer scope, then an optional single-branch filter. The database is queried
 * only at the final Max, Count or ToArray call.
 */
using Einvoince.DAL;
using Library;
using StackExchange.Redis;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Transactions;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        public int GetMaxInvoiceNumberUserReport(List<int?> customerIdsParent = null, List<int?> customerIdsHaveBranch = null, List<int> branchIds = null, int branchId = 0, DateTime? fromDate = null, DateTime? toDate = null, string temptcode = "", string symbol = "")
        {
            var invoices = invoiceDAL.GetAll().AsNoTracking().Where(e => e.TemptCode == temptcode && e.Symbol == symbol && e.DateofInvoice >= fromDate && e.DateofInvoice <= toDate);
            // A non-empty parent list takes precedence, so customerIdsHaveBranch and branchIds are
            // then ignored.
            if (customerIdsParent != null && customerIdsParent.Count > 0)
            {
                invoices = invoices.AsNoTracking().Where(e => customerIdsParent.Contains(e.CustomerID));
            }
            else if (customerIdsHaveBranch != null && customerIdsHaveBranch.Count > 0)
            {
                // Invoices with a null BranchId are compared as branch 0, so they match only when
                // branchIds contains 0.
                invoices = invoices.AsNoTracking().Where(e => customerIdsHaveBranch.Contains(e.CustomerID) && branchIds.Contains(e.BranchId ?? 0));
            }
            else
            {
                invoices = invoices.AsNoTracking().Where(e => e.CustomerID == 0); //loại bỏ kết quả
            }
            // Applies on top of whichever customer scope was chosen; zero or negative skips it.
            if (branchId > 0)
            {
                invoices = invoices.AsNoTracking().Where(e => e.BranchId == branchId);
            }
            // DefaultIfEmpty(0) makes an empty match return 0 instead of failing on Max over no
            // rows.
            return invoices.Select(e => e.InvoiceNumber).DefaultIfEmpty(0).Max();
        }

        public int CountDeleteInvoiceUserReport(List<int?> customerIdsParent = null, List<int?> customerIdsHaveBranch = null, List<int> branchIds = null, int branchId = 0, DateTime? fromDate = null, DateTime? toDate = null, string temptcode = "", string symbol = "")
        {
            // Counts rows whose Status is 9 or 5, or whose IsChange is 1; meeting any one is
            // enough.
            var invoices = invoiceDAL.GetAll().AsNoTracking().Where(e => e.TemptCode == temptcode && e.Symbol == symbol && e.DateofInvoice >= fromDate && e.DateofInvoice <= toDate && (e.Status == 9 || e.IsChange == 1 || e.Status == 5));
            if (customerIdsParent != null && customerIdsParent.Count > 0)
            {
                invoices = invoices.AsNoTracking().Where(e => customerIdsParent.Contains(e.CustomerID));
            }
            else if (customerIdsHaveBranch != null && customerIdsHaveBranch.Count > 0)
            {
                invoices = invoices.AsNoTracking().Where(e => customerIdsHaveBranch.Contains(e.CustomerID) && branchIds.Contains(e.BranchId ?? 0));
            }
            else
            {
                invoices = invoices.AsNoTracking().Where(e => e.CustomerID == 0); //loại bỏ kết quả
            }
            // Same scoping rules as GetMaxInvoiceNumberUserReport, so counts line up with that
            // report's range.
            if (branchId > 0)
            {
                invoices = invoices.AsNoTracking().Where(e => e.BranchId == branchId);
            }
            return invoices.Count();
        }

        public int[] GetDeleteInvoiceNumbersUserReport(List<int?> customerIdsParent = null, List<int?> customerIdsHaveBranch = null, List<int> branchIds = null, int branchId = 0, DateTime? fromDate = null, DateTime? toDate = null, string temptcode = "", string symbol = "")
        {
            // Uses the same predicate as CountDeleteInvoiceUserReport, so for equal arguments the
            // returned array length equals that count.
            var invoices = invoiceDAL.GetAll().AsNoTracking().Where(e => e.TemptCode == temptcode && e.Symbol == symbol && e.DateofInvoice >= fromDate && e.DateofInvoice <= toDate && (e.Status == 9 || e.IsChange == 1 || e.Status == 5));
            if (customerIdsParent != null && customerIdsParent.Count > 0)
            {
                invoices = invoices.AsNoTracking().Where(e => customerIdsParent.Contains(e.CustomerID));
            }
            else if (customerIdsHaveBranch != null && customerIdsHaveBranch.Count > 0)
            {
                invoices = invoices.AsNoTracking().Where(e => customerIdsHaveBranch.Contains(e.CustomerID) && branchIds.Contains(e.BranchId ?? 0));
            }
            else
            {
                invoices = invoices.AsNoTracking().Where(e => e.CustomerID == 0); //loại bỏ kết quả
            }
            if (branchId > 0)
            {
                invoices = invoices.AsNoTracking().Where(e => e.BranchId == branchId);
            }
            // No ordering is applied, so callers should not rely on the numbers being sorted;
            // duplicates are kept if several rows share a number.
            return invoices.Select(e => e.InvoiceNumber).ToArray();
        }
    }
}
