/*
 * Builds invoice reports in two ways: as raw SQL text run through `sql.ExecuteDataset`, and as
 * LINQ queries over `invoiceDAL` and `invoiceDetailDAL`. For the amount report, `AOQueryInvoice`
 * must be called first. It builds the filtered SELECT, hands it back through `query`, and returns
 * the matching row count. That text and that count then go to `ReportInvoiceByMoney`, which adds
 * paging and runs it. The cancellation reports pick invoices with Status 5, apply the optional
 * filters, order them, and count them. Except for the count, they stay deferred `IQueryable`s
 * until the caller enumerates them.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Einvoince.DAL;
using Einvoince.Domain;
using Library;
using Library.Extensions;
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Transactions;
using Newtonsoft.Json;
using Library.Encryption;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        /// <summary>
        /// The return value is the count of matching rows. The full report SELECT comes back
        /// through `query` and is not run here. A tax code that matches no customer gives
        /// CustomerID 0, so the customer filter then only matches rows stored with CustomerID 0.
        /// </summary>
        public int AOQueryInvoice(out string query, string taxcode = "", DateTime? fromDate = null, DateTime? toDate = null, decimal fromMoney = 0, decimal toMoney = 0, int Status = 0)
        {
            var customer = new CustomerBLL("").GetCustomerByTaxCode(taxcode);
            var CustomerID = customer == null ? 0 : customer.Id;
            // Each date is turned into text with `string.Format`, which uses the current culture.
            // `CONVERT` with style 103 then reads that text as day/month/year, so the culture has
            // to produce a day-first date for the bounds to mean what the caller passed.
            string fitter = (fromDate.HasValue ? string.Format("and CONVERT(DATETIME,'{0}', 103) <= e.DateofInvoice ", fromDate) : "")
                + (toDate.HasValue ? string.Format("and e.DateofInvoice <=CONVERT(DATETIME,'{0}', 103)", toDate) : "");
            string filterTaxCode = "";
            string filterFromMoney = "";
            string filterToMoney = "";
            string filterStatus = "";
            string count;
            // The check is case-insensitive because of `ToLower`. Any listed substring in the tax
            // code throws `BusinessException` before the filters are built. For example, "0101'x"
            // is rejected for its quote character.
            string[] arrEx = { "drop", "delete", "insert", "update", "alter", "truncate", "'", "uinion" };
            foreach (string ex in arrEx)
            {
                if (taxcode.ToLower().Contains(ex))
                {
                    throw new BusinessException("SQL Injection detected");
                }
            }
            // An empty tax code adds no customer condition at all.
            if (!string.IsNullOrEmpty(taxcode))
            {
                filterTaxCode = string.Format("and e.CustomerID = {0}", CustomerID);
            }
            // A bound of zero or less is left out. With fromMoney 1000000 and toMoney 0, only
            // `TotalMoney >= 1000000` is applied.
            if (fromMoney > 0)
            {
                filterFromMoney = string.Format("and e.TotalMoney >= {0}", fromMoney);
            }
            if (toMoney > 0)
            {
                filterToMoney = string.Format("and e.TotalMoney <= {0}", toMoney);
            }
            // The default Status of 0 still adds `StatusHD = 0`. Only a negative Status removes
            // the status filter.
            if (Status >= 0)
            {
                filterStatus = string.Format("and e.StatusHD = {0}", Status);
            }
            // The text ends with an ORDER BY, which SQL Server needs before the OFFSET/FETCH
            // clause that `ReportInvoiceByMoney` may append. `strStatus` picks a label from
            // Status, IsChange, IsAdjusted and `a.Type`. `a` is the first `tblAdjustedInvoice` row
            // whose `AdjustedInvoiceId` or `InvoiceId` equals the invoice's `IvoiceAdjustedId`.
            // Status values not listed in the CASE get an empty label.
            query = $@"SELECT
                                    e.Id,f.Taxcode AS SellerTaxCode, f.Name AS SellerCompanyName,e.Symbol,e.TemptCode,e.IvoiceCode,e.InvoiceNumber,e.CompanyTaxcode,
                                    e.CompanyName,e.ContractName,e.CompanyAdd,e.MoneyTax,e.TotalMoney,e.NoticeissuedId,e.PaymentTerm,
                                    e.Tax,e.AccBank,e.InvoiceType,e.InvoiceTypeType,e.Status,e.IsAdjusted,e.IsChange,e.IvoiceAdjustedId,
                                    e.DateofInvoice,e.CreateByName,e.DateofInvoice,e.StatusHD,e.CustomerID,
                                    CASE
	                                    WHEN e.Status = 1 THEN N'Mới khởi tạo'
                                        WHEN e.Status = 2 or e.Status = 4 or e.Status = 3
	                                    THEN 
		                                    case 
			                                    when e.IsChange is null and e.IsAdjusted is null then N'Đã phát hành'
			                                    when e.IsAdjusted = 1 then case 
				                                    when e.IsChange is null and e.IsAdjusted is null then N'Đã phát hành'
				                                    when e.IsAdjusted = 1 then  case when a.Type = 1 then N'Bị điều chỉnh' when a.Type = 2 then N'Bị điều chỉnh giảm' when a.Type = 3 then N'Bị điều chỉnh thông tin' end
				                                    when e.IsAdjusted = 2 then case when a.Type = 1 then N'Điều chỉnh tăng' when a.Type = 2 then N'Điều chỉnh giảm' when a.Type = 3 then N'Điều chỉnh thông tin' end
				                                    when e.IsChange = 2 and e.Status != 3 then N'Thay thế'
				                                    when e.IsChange = 1 and e.Status != 3 then N'Bị Thay thế' end
			                                    when e.IsAdjusted = 2 then case
				                                    when a.Type = 0 or a.Type is null then N'Điều chỉnh'
				                                    when a.Type = 1 then N'Điều chỉnh tăng'
				                                    when a.Type = 2 then N'Điều chỉnh giảm'
				                                    when a.Type = 3 then N'Điều chỉnh thông tin' end
			                                    when e.IsChange = 2 and e.Status != 3 then N'Thay thế'
			                                    when e.IsChange = 1 and e.Status != 3 then N'Bị Thay thế'
		                                    end
	                                    WHEN e.Status = 5 or e.Status = 7 THEN N'Đã hủy'
	                                    WHEN e.Status = 6 THEN case when e.IsChange = 2 then N'Thay thế' else N'Bị thay thế' end
	                                    ELSE ''
                                        End
                                    as strStatus, e.SignXmlFile
                                    FROM tblIvoice e WITH(NOLOCK)
                                    LEFT JOIN tblCustomer f WITH (NOLOCK) on f.Id = e.CustomerID
                                    LEFT JOIN tblAdjustedInvoice a WITH (NOLOCK) on a.Id = (select top 1 Id from tblAdjustedInvoice where AdjustedInvoiceId = e.IvoiceAdjustedId or InvoiceId = e.IvoiceAdjustedId) 
                                    LEFT JOIN InvoiceMessage g WITH (NOLOCK) on g.Id = e.Id
                                    WHERE e.TemptCode != '6'
                                    {filterStatus} {filterTaxCode} {fitter} {filterFromMoney} {filterToMoney}
                                    Order by SellerTaxCode,e.Symbol + e.TemptCode asc,
                                    e.DateofInvoice desc";
            // The count uses the same WHERE filters but none of the joins. The count is aliased as
            // Id so that it maps onto `InvoiceModel.Id`, which is where the next line reads it
            // from.
            count = $@"select count(*) as Id from tblIvoice e WITH(NOLOCK) where e.TemptCode != '6' {filterStatus} {filterTaxCode} {fitter} {filterFromMoney} {filterToMoney}";
            // If the dataset has no row, `FirstOrDefault` yields the default value, which
            // `Convert.ToInt32` turns into 0.
            var result = sql.ExecuteDataset(false, count).Tables[0].ToList<InvoiceModel>().Select(x => x.Id).FirstOrDefault();
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// `query` is meant to be the text built by `AOQueryInvoice`, and `Total` the count that
        /// method returned. Whether the result is paged depends on comparing `PageSize` with
        /// `Total`.
        /// </summary>
        public List<InvoiceModel> ReportInvoiceByMoney(string query, int page = 0, int PageSize = 0, int Total = 0)
        {
            int skip = PageSize;
            string filter = "";
            string filterpage = "";
            // Pages are 1-based. A page of 1 or less starts at row 0, while page 3 with PageSize
            // 20 skips 40 rows.
            if (page > 1)
            {
                skip = (page - 1) * PageSize;
            }
            else
            {
                skip = 0;
            }
                
            // A page is fetched only when PageSize is positive and smaller than Total. With Total
            // 15 and PageSize 20, no clause is added and every row is returned.
            if (PageSize > 0 && PageSize < Total)
            {
                filterpage = $"offset {skip} rows FETCH NEXT {PageSize} rows only";
            }

            query = query + $" {filter} {filterpage}";

            // The finished text runs as a single statement, and only the first result table is
            // mapped to `InvoiceModel`.
            DataTable listInvoice = sql.ExecuteDataset(false, query).Tables[0];
            return listInvoice.ToList<InvoiceModel>().AsEnumerable().ToList();
        }

        /// <summary>
        /// Returns only the detail lines of the given invoice whose Type is 1 or 3, projected into
        /// `ReportInvoice2Model`. The query is not run here. It runs when the caller enumerates it.
        /// </summary>
        public IQueryable<ReportInvoice2Model> ReportInvoice4Detail(int ivoiceId = 0)
        {
            int[] typeAllow = { 1, 3 };
            var result = invoiceDetailDAL.GetAll()
                .Where(e => e.IvoiceId == ivoiceId && typeAllow.Contains(e.Type))
                .AsNoTracking()
                .AsNoTracking()
                .Select(detail => new ReportInvoice2Model
                {
                    DetailTax = detail.Tax,
                    ProductName = detail.ProductName,
                    ProductNameCheck = detail.ProductNameCheck,
                    TotalMoney = detail.TotalMoney,
                    Number = detail.Number,
                    Price = detail.Price,
                    DetailType = detail.Type,
                    Unit = detail.Unit,
                    DiscountAmount = detail.DiscountAmount
                }).AsNoTracking();

            return result;
        }

        /// <summary>
        /// Selects cancelled invoices (Status 5) of one customer. Each empty string, missing date
        /// or zero branch drops its filter. `total` is counted after filtering but before
        /// skip/take, so it is the size of the whole result and not of the page.
        /// </summary>
        public IQueryable<InvoiceListModel> ReportCancelInvoiceWithPaging(
          out int total,
          int skip = 0,
          int take = 0,
          int customerId = 0,
          int branchId = 0,
          DateTime? fromDate = null,
          DateTime? toDate = null,
          string temptCode = "",
          string symbol = "")
        {
            IQueryable<tblIvoice> source = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId && e.Status == 5).AsNoTracking();
            if (!string.IsNullOrEmpty(temptCode))
                source = source.Where(e => e.TemptCode == temptCode).AsNoTracking();
            if (!string.IsNullOrEmpty(symbol))
                source = source.Where(e => e.Symbol == symbol).AsNoTracking();
            if (fromDate.HasValue)
                source = source.Where(e => e.DateofInvoice >= fromDate).AsNoTracking();
            if (toDate.HasValue)
                source = source.Where(e => e.DateofInvoice <= toDate).AsNoTracking();
            if (branchId > 0)
                source = source.Where(e => e.BranchId == branchId).AsNoTracking();
            IQueryable<InvoiceListModel> queryable = source.AsNoTracking().Select(invoice => new InvoiceListModel()
            {
                Id = invoice.Id,
                InvoiceNumber = invoice.InvoiceNumber,
                TemptCode = invoice.TemptCode,
                Symbol = invoice.Symbol,
                TotalMoney = invoice.TotalMoney,
                DateOfInvoice = invoice.DateofInvoice,
                UrlInvoiceDelete = invoice.UrlInvoiceDelete,
                ContentInvoiceDelete = invoice.ContentInvoiceDelete
            });
            // Rows are ordered by the date part only, then by Symbol, then by InvoiceNumber. LINQ
            // to Entities needs this ordering before `Skip` can be applied.
            queryable = queryable.OrderBy(report => DbFunctions.TruncateTime(report.DateOfInvoice)).ThenBy(report => report.Symbol).ThenBy(report => report.InvoiceNumber).AsNoTracking();
            // `Count` sends its own query to the database right away. The returned page is only
            // fetched later.
            total = queryable.AsNoTracking().Select(report => report.Id).Count();
            // A skip or take of 0 or less leaves that step out, so skip 0 with take 0 returns
            // every matching row.
            if (skip > 0)
                queryable = queryable.Skip(skip).AsNoTracking();
            if (take > 0)
                queryable = queryable.Take(take).AsNoTracking();
            return queryable.AsNoTracking();
        }

        /// <summary>
        /// Like `ReportCancelInvoiceWithPaging`, but the customer scope comes from lists, and no
        /// paging is applied. `total` covers all matching rows.
        /// </summary>
        public IQueryable<InvoiceListModel> UserReportReportCancelInvoice(
          out int total,
          List<int?> customerIdsParent = null,
          List<int?> customerIdsHaveBranch = null,
          List<int> branchIds = null,
          int branchId = 0,
          DateTime? fromDate = null,
          DateTime? toDate = null,
          string temptCode = "",
          string symbol = "")
        {
            IQueryable<tblIvoice> source = invoiceDAL.GetAll().Where(e => e.Status == 5).AsNoTracking();
            // A non-empty parent list wins. Otherwise the branch list applies, and it also
            // requires BranchId to be in `branchIds`, with a null BranchId read as 0. If neither
            // list has items, only rows with CustomerID 0 are selected.
            if (customerIdsParent != null && customerIdsParent.Count > 0)
                source = source.Where(e => customerIdsParent.Contains(e.CustomerID)).AsNoTracking();
            else if (customerIdsHaveBranch != null && customerIdsHaveBranch.Count > 0)
                source = source.Where(e => customerIdsHaveBranch.Contains(e.CustomerID) && branchIds.Contains(e.BranchId ?? 0)).AsNoTracking();
            else
                source = source.Where(e => e.CustomerID == 0).AsNoTracking();
            if (!string.IsNullOrEmpty(temptCode))
                source = source.Where(e => e.TemptCode == temptCode).AsNoTracking();
            if (!string.IsNullOrEmpty(symbol))
                source = source.Where(e => e.Symbol == symbol).AsNoTracking();
            if (fromDate.HasValue)
                source = source.Where(e => e.DateofInvoice >= fromDate).AsNoTracking();
            if (toDate.HasValue)
                source = source.Where(e => e.DateofInvoice <= toDate).AsNoTracking();
            if (branchId > 0)
                source = source.Where(e => e.BranchId == branchId).AsNoTracking();
            IQueryable<InvoiceListModel> queryable = source.AsNoTracking().Select(invoice => new InvoiceListModel()
            {
                Id = invoice.Id,
                InvoiceNumber = invoice.InvoiceNumber,
                TemptCode = invoice.TemptCode,
                Symbol = invoice.Symbol,
                TotalMoney = invoice.TotalMoney,
                DateOfInvoice = invoice.DateofInvoice,
                UrlInvoiceDelete = invoice.UrlInvoiceDelete,
                ContentInvoiceDelete = invoice.ContentInvoiceDelete
            });
            queryable = queryable.OrderBy(report => DbFunctions.TruncateTime(report.DateOfInvoice)).ThenBy(report => report.Symbol).ThenBy(report => report.InvoiceNumber).AsNoTracking();
            total = queryable.AsNoTracking().Select(report => report.Id).Count();
            return queryable.AsNoTracking();
        }

        /// <summary>
        /// Returns the product name of every detail line of the invoice, whatever its Type.
        /// `ToArray` runs the query at once. An id with no detail lines gives an empty array.
        /// </summary>
        public string[] GetProductsNameByInvoiceId(long id = 0)
        {
            return invoiceDetailDAL.GetAll()
                .Where(e => e.IvoiceId == id)
                .AsNoTracking()
                .Select(e => e.ProductName)
                .ToArray();
        }
    }
}
