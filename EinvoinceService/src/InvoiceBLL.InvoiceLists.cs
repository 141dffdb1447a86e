/*
 * Builds filtered, ordered and optionally paged invoice lists for one customer from the invoice
 * data access layer. Each method starts from invoiceDAL.GetAll() restricted to customerId and adds
 * a Where clause only for parameters set away from their neutral values. It then orders the rows,
 * counts the whole filtered set into total where it has that out parameter, and applies Skip and
 * Take. Most methods run the query and map tblIvoice rows to InvoiceListModel with the shared
 * AutoMapper mapper. GetCancelInvoiceWithPaging instead projects inside the query and returns it
 * unexecuted.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Data.Entity;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {

        /// <summary>
        /// Lists every invoice of the customer whose TemptCode is not "6", with optional filters
        /// and paging; total receives the count before paging, so callers can size pagers from it.
        /// </summary>
        public List<InvoiceListModel> GetListInvoices(out int total,
            int skip = 0,
            int take = 0,
            int customerId = 0,
            DateTime? fd = null,
            DateTime? td = null,
            int status = 0,
            string buyer = "",
            string buyerTax = "",
            int invoiceNumber = 0,
            string symbol = "",
            string temptCode = "",
            int branchId = 0,
            bool masterSeeAll = true,
            bool? InvoiceCQT = null,
            int StatusHD = -1,
            int noticeId = 0)
        {
            // The "6" exclusion is fixed, so passing temptCode "6" later always yields an empty
            // list; those rows are served by GetListInvoicesPXK.
            var query = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId && e.TemptCode != "6");
            if (InvoiceCQT.HasValue)
            {
                query = query.Where(e => e.CQT == InvoiceCQT);
            }
            // Status 1 to 10 matches Status exactly, 11 instead selects rows with IsSent false,
            // and any other value (0 by default) applies no status filter.
            if (status > 0 && status < 11)
            {
                query = query.Where(e => e.Status == status);
            }
            else if (status == 11)
            {
                query = query.Where(e => e.IsSent == false);
            }

            // Matches a substring of either CompanyName or ContractName, so one search box covers
            // both names.
            if (!string.IsNullOrEmpty(buyer))
            {
                query = query.Where(e => e.CompanyName.Contains(buyer) || e.ContractName.Contains(buyer));
            }

            if (!string.IsNullOrEmpty(buyerTax))
            {
                query = query.Where(e => e.CompanyTaxcode.Contains(buyerTax));
            }

            if (invoiceNumber != 0)
            {
                query = query.Where(e => e.InvoiceNumber == invoiceNumber);
            }

            if (fd.HasValue)
            {
                query = query.Where(e => e.DateofInvoice >= fd);
            }

            if (td.HasValue)
            {
                query = query.Where(e => e.DateofInvoice <= td);
            }

            // A nonzero branchId narrows to that branch; with no branch given, masterSeeAll false
            // keeps only rows whose BranchId is null or 0, and true leaves all branches.
            if (branchId != 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }
            else if (!masterSeeAll)
            {
                query = query.Where(e => e.BranchId == null || e.BranchId == 0);
            }

            if (!string.IsNullOrEmpty(temptCode))
            {
                query = query.Where(e => e.TemptCode == temptCode);
            }
            if (!string.IsNullOrEmpty(symbol))
            {
                query = query.Where(e => e.Symbol == symbol);
            }
            if (noticeId>0)
            {
                query = query.Where(e => e.NoticeissuedId==noticeId);
            }
            // Include loads InvoiceMessage with each row so the mapper can read it without further
            // queries.
            query = query.Include(e => e.InvoiceMessage);
            if (StatusHD > -1)
            {
                // Uses the linked InvoiceMessage's StatusHD when one exists and the invoice's own
                // StatusHD otherwise; for example, StatusHD 0 excludes an invoice whose message
                // has StatusHD 1 even if its own StatusHD is 0.
                query = query.Where(e => (e.InvoiceMessage != null && e.InvoiceMessage.StatusHD == StatusHD) || (e.InvoiceMessage == null && e.StatusHD == StatusHD));
            }
            // Ordering must come before Skip and Take so pages are stable; highest InvoiceNumber
            // comes first.
            query = query.OrderByDescending(e => e.InvoiceNumber);

            // Counting here, after all filters but before paging, gives the full match count
            // rather than the page size.
            total = query.Count();
            // Zero or negative skip and take mean no paging, so take 0 returns every remaining
            // row.
            if (skip > 0)
            {
                query = query.Skip(skip);
            }
            if (take > 0)
            {
                query = query.Take(take);
            }
            // ToList runs the single database query, and only then are entities mapped in memory.
            var model = query.ToList();
            return mapper.Map<List<tblIvoice>, List<InvoiceListModel>>(model);
        }

          /// <summary>
          /// Same filters and paging as GetListInvoices, but only for rows with TemptCode "6", and
          /// the buyer search also looks at the transporter name of the related tblInvoiceXKKVCBN.
          /// </summary>
          public List<InvoiceListModel> GetListInvoicesPXK(out int total,
            int skip = 0,
            int take = 0,
            int customerId = 0,
            DateTime? fd = null,
            DateTime? td = null,
            int status = 0,
            string buyer = "",
            string buyerTax = "",
            int invoiceNumber = 0,
            string symbol = "",
            string temptCode = "",
            int branchId = 0,
            bool masterSeeAll = true,
            bool? InvoiceCQT = null,
            int StatusHD = -1,
            int noticeId = 0)
        {
            var query = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId && e.TemptCode == "6");
            if (InvoiceCQT.HasValue)
            {
                query = query.Where(e => e.CQT == InvoiceCQT);
            }
            if (status > 0 && status < 11)
            {
                query = query.Where(e => e.Status == status);
            }
            else if (status == 11)
            {
                query = query.Where(e => e.IsSent == false);
            }

            

            if (!string.IsNullOrEmpty(buyerTax))
            {
                query = query.Where(e => e.CompanyTaxcode.Contains(buyerTax));
            }

            if (invoiceNumber != 0)
            {
                query = query.Where(e => e.InvoiceNumber == invoiceNumber);
            }

            if (fd.HasValue)
            {
                query = query.Where(e => e.DateofInvoice >= fd);
            }

            if (td.HasValue)
            {
                query = query.Where(e => e.DateofInvoice <= td);
            }

            if (branchId != 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }
            else if (!masterSeeAll)
            {
                query = query.Where(e => e.BranchId == null || e.BranchId == 0);
            }

            // Since the base query already requires TemptCode "6", any other temptCode value
            // returns nothing.
            if (!string.IsNullOrEmpty(temptCode))
            {
                query = query.Where(e => e.TemptCode == temptCode);
            }
            if (!string.IsNullOrEmpty(symbol))
            {
                query = query.Where(e => e.Symbol == symbol);
            }
            if (noticeId>0)
            {
                query = query.Where(e => e.NoticeissuedId==noticeId);
            }
            query = query.Include(e => e.InvoiceMessage);
            // Loads tblInvoiceXKKVCBN for the mapper; the buyer filter below refers to it inside
            // the query as well.
            query = query.Include(e => e.tblInvoiceXKKVCBN);
            if (StatusHD > -1)
            {
                query = query.Where(e => (e.InvoiceMessage != null && e.InvoiceMessage.StatusHD == StatusHD) || (e.InvoiceMessage == null && e.StatusHD == StatusHD));
            }

            // Placed after the other Where calls, but filters combine with AND, so its position
            // does not change the result.
            if (!string.IsNullOrEmpty(buyer))
            {
                query = query.Where(e => e.CompanyName.Contains(buyer) || e.ContractName.Contains(buyer) || e.tblInvoiceXKKVCBN.TransporterName.Contains(buyer));
            }
            query = query.OrderByDescending(e => e.InvoiceNumber);

            total = query.Count();
            if (skip > 0)
            {
                query = query.Skip(skip);
            }
            if (take > 0)
            {
                query = query.Take(take);
            }
            var model = query.ToList();
            return mapper.Map<List<tblIvoice>, List<InvoiceListModel>>(model);
        }
        #region GetListAccoutCancel
        /// <summary>
        /// Lists rows with Status 5 for the customer, filtered by date, branch, template, symbol,
        /// viewing rights and the state of UrlInvoiceDelete, newest CancleDate first, with total
        /// set before paging.
        /// </summary>
        public List<InvoiceListModel> GetListVoidInvoices(out int total, int skip = 0, int take = 0, int customerId = 0, DateTime? fd = null, DateTime? td = null, string symbol = "", string temptCode = "", int branchId = 0, bool masterSeeAll = true, int documentStatus = 0, bool canViewPXK = false, bool canViewInvoices = false)
        {
            var query = invoiceDAL.GetAll()
                .Where(e => e.CustomerID == customerId && e.Status == 5);
            #region filter
            if (fd.HasValue)
            {
                query = query.Where(e => e.DateofInvoice >= fd);
            }
            if (td.HasValue)
            {
                query = query.Where(e => e.DateofInvoice <= td);
            }
            if (branchId != 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }
            else if (!masterSeeAll)
            {
                query = query.Where(e => e.BranchId == null || e.BranchId == 0);
            }

            if (!string.IsNullOrEmpty(temptCode))
            {
                query = query.Where(e => e.TemptCode == temptCode);
            }

            if (!string.IsNullOrEmpty(symbol))
            {
                query = query.Where(e => e.Symbol == symbol);
            }

            // Without canViewPXK, TemptCode "6" rows are removed; without canViewInvoices, codes
            // "1" to "5" are removed, so with both false only rows with other codes remain.
            if (!canViewPXK)
            {
                query = query.Where(e => e.TemptCode != "6");
            }

            string[] invoicesTemptCode = new string[] { "1", "2", "3", "4", "5" };
            if (!canViewInvoices)
            {
                // The local array is translated into an SQL IN list, so the filter runs in the
                // database.
                query = query.Where(e => !invoicesTemptCode.Contains(e.TemptCode));
            }

            // documentStatus 1 keeps rows with no UrlInvoiceDelete, 2 those whose URL contains
            // "xml" but not "Signed", 3 those containing both, 4 non-empty URLs without "xml"; any
            // other value leaves the query unchanged.
            if (documentStatus == 1)
                query = query.Where(e => string.IsNullOrEmpty(e.UrlInvoiceDelete));
            else if (documentStatus == 2)
                query = query.Where(e => e.UrlInvoiceDelete.Contains("xml") && !e.UrlInvoiceDelete.Contains("Signed"));
            else if (documentStatus == 3)
                query = query.Where(e => e.UrlInvoiceDelete.Contains("xml") && e.UrlInvoiceDelete.Contains("Signed"));
            else if (documentStatus == 4)
                query = query.Where(e => !string.IsNullOrEmpty(e.UrlInvoiceDelete) && !e.UrlInvoiceDelete.Contains("xml"));

             query = query.Include(e => e.tblInvoiceXKKVCBN);

            query = query.OrderByDescending(e => e.CancleDate);
            // Counts only the Id column after filtering and ordering but before Skip and Take.
            total = query.Select(e => e.Id).Count();
            #endregion

            #region paging

            if (skip > 0)
            {
                query = query.Skip(skip);
            }
            if (take > 0)
            {
                query = query.Take(take);
            }

            #endregion paging
            var model = query.ToList();
            return mapper.Map<List<tblIvoice>, List<InvoiceListModel>>(model);
        }
        #endregion
        /// <summary>
        /// Applies the same Status 5 filters as GetListVoidInvoices but projects straight into
        /// InvoiceListModel inside the query and returns it as IQueryable; total is counted
        /// immediately, while the rows are fetched only when the caller enumerates the result.
        /// </summary>
        public IQueryable<InvoiceListModel> GetCancelInvoiceWithPaging(out int total, int skip = 0, int take = 0, int customerId = 0, int branchId = 0, DateTime? fromDate = null, DateTime? toDate = null, string symbol = "", string temptCode = "", bool masterSeeAll = true, int documentStatus = 0, bool canViewPXK = false, bool canViewInvoices = false)
        {          
            var query = invoiceDAL.GetAll().Where(e =>  e.CustomerID == customerId && e.Status == 5);
            #region filter
            if (!string.IsNullOrEmpty(temptCode))
            {
                query = query.Where(e => e.TemptCode == temptCode);
            }
            if (!string.IsNullOrEmpty(symbol))
            {
                query = query.Where(e => e.Symbol == symbol);
            }
            if (fromDate.HasValue)
            {
                query = query.Where(e => e.DateofInvoice >= fromDate);
            }
            if (toDate.HasValue)
            {
                query = query.Where(e => e.DateofInvoice <= toDate);
            }
            // Unlike the other methods, only a positive branchId selects a branch; zero or
            // negative falls through to the masterSeeAll rule.
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }
            else if (!masterSeeAll)
            {
                query = query.Where(e => e.BranchId == null || e.BranchId == 0);
            }
            if (!canViewPXK)
            {
                query = query.Where(e => e.TemptCode != "6");
            }
            string[] invoicesTemptCode = new string[] { "1", "2", "3", "4", "5"};
            if (!canViewInvoices)
            {
                query = query.Where(e => !invoicesTemptCode.Contains(e.TemptCode));
            }
            if (documentStatus == 1)
                query = query.Where(e => string.IsNullOrEmpty(e.UrlInvoiceDelete));
            else if (documentStatus == 2)
                query = query.Where(e => e.UrlInvoiceDelete.Contains("xml") && !e.UrlInvoiceDelete.Contains("Signed"));
            else if (documentStatus == 3)
                query = query.Where(e => e.UrlInvoiceDelete.Contains("xml") && e.UrlInvoiceDelete.Contains("Signed"));
            else if (documentStatus == 4)
                query = query.Where(e => !string.IsNullOrEmpty(e.UrlInvoiceDelete) && !e.UrlInvoiceDelete.Contains("xml"));
            #endregion
            // có pading
            var queryPaging = query.Select(invoice => new Domain.InvoiceListModel
            {
                Id = invoice.Id,
                InvoiceNumber = invoice.InvoiceNumber,
                TemptCode = invoice.TemptCode,
                Symbol = invoice.Symbol,
                TotalMoney = invoice.TotalMoney,
                DateOfInvoice = invoice.DateofInvoice,
                UrlInvoiceDelete = invoice.UrlInvoiceDelete,
                ContentInvoiceDelete = invoice.ContentInvoiceDelete,
                CancleDate = invoice.CancleDate
            });
            // Ordering is applied to the projection, so it sorts on the projected CancleDate
            // before the count and paging.
            queryPaging = queryPaging.OrderByDescending(e => e.CancleDate);
            total = queryPaging.Select(e => e.Id).Count();
            if (skip > 0)
            {
                queryPaging = queryPaging.Skip(skip);
            }
            if (take > 0)
            {
                queryPaging = queryPaging.Take(take);
            }
            // Each enumeration by the caller sends the query to the database again.
            return queryPaging;
        }
        /// <summary>
        /// Returns, without paging or a total, every invoice of the customer that has Status 5 or a
        /// non-empty ContentInvoiceDelete or UrlInvoiceDelete, oldest DateofInvoice first.
        /// </summary>
        public List<InvoiceListModel> GetListCancelInvoices(int customerId = 0, DateTime? fd = null, DateTime? td = null, string symbol = "", string temptCode = "", int branchId = 0, bool masterSeeAll = true, bool? InvoiceCQT = null, int StatusHD = -1)
        {
            // The parentheses group the three alternatives so the customer condition applies to
            // all of them; && binds tighter than ||, so each emptiness check pairs with its own
            // null check.
            var query = invoiceDAL.GetAll()
                .Where(e => (e.Status == 5 ||
                        e.ContentInvoiceDelete != null && e.ContentInvoiceDelete != "" ||
                            e.UrlInvoiceDelete != null && e.UrlInvoiceDelete != "")
                            && e.CustomerID == customerId);
            if (InvoiceCQT.HasValue)
            {
                query = query.Where(e => e.CQT == InvoiceCQT);
            }

            if (fd.HasValue)
            {
                query = query.Where(e => e.DateofInvoice >= fd);
            }

            if (td.HasValue)
            {
                query = query.Where(e => e.DateofInvoice <= td);
            }

            if (branchId != 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }
            else if (!masterSeeAll)
            {
                query = query.Where(e => e.BranchId == null || e.BranchId == 0);
            }

            if (!string.IsNullOrEmpty(temptCode))
            {
                query = query.Where(e => e.TemptCode == temptCode);
            }
            if (!string.IsNullOrEmpty(symbol))
            {
                query = query.Where(e => e.Symbol == symbol);
            }
            // Same StatusHD rule as the other lists; InvoiceMessage is not included here, but
            // referring to it inside Where is still translated into the query.
            if (StatusHD > -1)
            {
                query = query.Where(e => (e.InvoiceMessage != null && e.InvoiceMessage.StatusHD == StatusHD) || (e.InvoiceMessage == null && e.StatusHD == StatusHD));
            }
            query = query.OrderBy(e => e.DateofInvoice);

            // The whole matching set is loaded at once, so a large date range returns every row.
            var model = query.ToList();
            return mapper.Map<List<tblIvoice>, List<InvoiceListModel>>(model);
        }
    }
}
