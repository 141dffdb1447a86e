/*
 * Builds paged, read-only queries over personal income tax certificate records for reports, either
 * for one customer or for a set of customers. Both methods follow the same path: start from all
 * records whose Status is outside the excluded set, apply optional customer, date-range and symbol
 * filters, project each row into a PersonalIncomeTaxModel, sort, count, then page. The results are
 * deferred IQueryable objects. The database is queried once for the count inside the method, and
 * again when the caller enumerates the returned page.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        /// <summary>
        /// Returns one page of certificates for customerId, and sets total to the number of matches
        /// before paging. With the default customerId of 0, only records whose CustomerId equals 0
        /// match. skip and take apply only when they are positive, so take = 0 returns every row
        /// after the skipped ones.
        /// </summary>
        public IQueryable<PersonalIncomeTaxModel> GetPersonalIncomeTaxWithPaging(out int total,
           int skip = 0, int take = 0, int customerId = 0,
           DateTime? fromDate = null,
           DateTime? toDate = null, string symbol = "")
        {
            // disallow status [Hủy, Thay thế, Điều chỉnh, Xóa bỏ]
            int[] disallowStatus = { 1, 5, 7, 9 };
            // xử lý filter
            var queryable = personalIncomeDAL.GetAll().Where(e => e.CustomerId == customerId && !disallowStatus.Contains(e.Status)).AsNoTracking();
            // filter by Date to Date
            if (fromDate != null)
            {
                // Both date bounds are inclusive and compare against the full NLap value, time
                // part included. A toDate of midnight therefore excludes a record created at 10:00
                // on that same day.
                queryable = queryable.Where(e => e.NLap >= fromDate).AsNoTracking();
            }

            // Each bound is independent: a null fromDate or toDate leaves that side of the range
            // open.
            if (toDate != null)
            {
                queryable = queryable.Where(e => e.NLap <= toDate).AsNoTracking();
            }

            // filter by symbol
            if (!string.IsNullOrEmpty(symbol))
            {
                // Exact equality on KHCTu, so a partial symbol matches nothing. A null or empty
                // symbol skips this filter entirely.
                queryable = queryable.Where(e => e.KHCTu == symbol).AsNoTracking();
            }

            // The projection renames DateStatusDK to DateOfSign and SignedXML to SignXmlFile, and
            // replaces a null SCTu with 0. Because of that default, records without a number sort
            // ahead of numbered ones that share the same day and KHCTu.
            var query = queryable
                .Select(personalIncome => new PersonalIncomeTaxModel()
                {
                    Id = personalIncome.Id,
                    CustomerId = personalIncome.CustomerId,
                    BranchId = personalIncome.BranchId,
                    NoticeissuedId = personalIncome.NoticeissuedId,
                    THDon = personalIncome.THDon,
                    Pban = personalIncome.Pban,
                    MSCTu = personalIncome.MSCTu,
                    KHCTu = personalIncome.KHCTu,
                    SCTu = personalIncome.SCTu ?? 0,
                    NLap = personalIncome.NLap,
                    DateOfSign = personalIncome.DateStatusDK,
                    SignXmlFile = personalIncome.SignedXML,
                    IvoiceUrl = personalIncome.IvoiceUrl,
                    Status = personalIncome.Status,
                    StatusHD = personalIncome.StatusHD,
                    CusDocTemptCode = personalIncome.CusDocTemptCode,
                    DocumentCode = personalIncome.DocumentCode,
                    GChu = personalIncome.GChu,
                    Notes = personalIncome.Notes,
                    CreateBy = personalIncome.CreateBy,
                    CreateDate = personalIncome.CreateDate,
                    ModifiedBy = personalIncome.ModifiedBy,
                    UpdateDate = personalIncome.UpdateDate,
                    TCTen = personalIncome.TCTen,
                    TCMST = personalIncome.TCMST,
                    TCDChi = personalIncome.TCDChi,
                    TCSDThoai = personalIncome.TCSDThoai,
                    NNTTen = personalIncome.NNTTen,
                    NNTQTich = personalIncome.NNTQTich,
                    NNTCNCTru = personalIncome.NNTCNCTru,
                    NNTSDThoai = personalIncome.NNTSDThoai,
                    NNTDChi = personalIncome.NNTDChi,
                    NNTDCTDTu = personalIncome.NNTDCTDTu,
                    NNTMST = personalIncome.NNTMST,
                    NNTCMND = personalIncome.NNTCMND,
                    NNTNgCCMND = personalIncome.NNTNgCCMND,
                    NNTNCCMND = personalIncome.NNTNCCMND,
                    Email = personalIncome.Email,
                    KTNhap = personalIncome.KTNhap,
                    TKTNhap = personalIncome.TKTNhap,
                    Thangs = personalIncome.Thangs,
                    Nam = personalIncome.Nam,
                    BHiemBatBuoc = personalIncome.BHiemBatBuoc,
                    TTNCThue = personalIncome.TTNCThue,
                    TTNTThue = personalIncome.TTNTThue,
                    SThue = personalIncome.SThue,
                    STNCDNhan = personalIncome.STNCDNhan,
                    IsAdjusted = personalIncome.IsAdjusted,
                    IsChange = personalIncome.IsChange,
                    PITAdjustedId = personalIncome.PITAdjustedId,
                    PITChangeId = personalIncome.PITChangeId,
                    AdjustedDate = personalIncome.AdjustedDate,
                    ChangedDate = personalIncome.ChangedDate,
                    CancelledDate = personalIncome.CancelledDate,
                    CancelledReason = personalIncome.CancelledReason,
                    UrlPITDelete = personalIncome.UrlPITDelete,
                    Img2 = personalIncome.Img2,
                });

            // TruncateTime drops the time of day, so records from the same date are ordered by
            // KHCTu and then SCTu rather than by creation time. Entity Framework rejects Skip on
            // an unordered query, so this ordering must stay ahead of the paging below.
            query = query.OrderBy(report => DbFunctions.TruncateTime(report.NLap)).ThenBy(report => report.KHCTu).ThenBy(report => report.SCTu).AsNoTracking();

            // tổng records
            total = query.AsNoTracking().Select(report => report.Id).Count();
            // phân trang
            if (skip > 0)
            {
                // Example: with 45 matches, skip = 20 and take = 10 give total = 45 and return the
                // 21st through 30th rows in the sort order above.
                query = query.Skip(skip).AsNoTracking();
            }
            // Take is applied after Skip, so it limits the rows that remain once the skipped ones
            // are dropped.
            if (take > 0)
            {
                query = query.Take(take).AsNoTracking();
            }
            // Nothing has run against the database for this page yet. The rows are fetched when
            // the caller enumerates the query, and any filter the caller adds afterwards does not
            // change total.
            return query;
        }


        /// <summary>
        /// Works like GetPersonalIncomeTaxWithPaging but matches records whose CustomerId is any
        /// value in customerIds. It shares that method's status exclusion, filters, projection,
        /// ordering, counting and paging rules.
        /// </summary>
        public IQueryable<PersonalIncomeTaxModel> GetPersonalIncomeTaxUserReport(out int total,
         int skip = 0, int take = 0, List<int?> customerIds = null,
         DateTime? fromDate = null,
         DateTime? toDate = null, string symbol = "")
        {
            // disallow status [Hủy, Thay thế, Điều chỉnh, Xóa bỏ]
            int[] disallowStatus = { 1, 5, 7, 9 };
            // xử lý filter
            var queryable = personalIncomeDAL.GetAll().Where(e => !disallowStatus.Contains(e.Status)).AsNoTracking();

            // A null or empty customerIds list does not widen the query to all customers. It falls
            // through to the branch below, which matches only records whose CustomerId is 0.
            if (customerIds != null && customerIds.Count > 0)
            {
                // The list is translated into an IN clause in SQL, so duplicate ids in customerIds
                // do not duplicate rows.
                queryable = queryable.Where(e => customerIds.Contains(e.CustomerId)).AsNoTracking();
            }
            else
            {
                // Same result as calling the single-customer method with its default customerId of
                // 0.
                queryable = queryable.Where(e => e.CustomerId == 0).AsNoTracking();
            }
            // filter by Date to Date
            if (fromDate != null)
            {
                // Inclusive lower bound on the full NLap timestamp, as in the single-customer
                // method.
                queryable = queryable.Where(e => e.NLap >= fromDate).AsNoTracking();
            }

            // Inclusive upper bound; a null toDate leaves the range open-ended.
            if (toDate != null)
            {
                queryable = queryable.Where(e => e.NLap <= toDate).AsNoTracking();
            }

            // filter by symbol
            if (!string.IsNullOrEmpty(symbol))
            {
                // Exact match on KHCTu; skipped when symbol is null or empty.
                queryable = queryable.Where(e => e.KHCTu == symbol).AsNoTracking();
            }

            // Same projection as the single-customer method, including the 0 default for a null
            // SCTu, so both reports produce rows of the same shape.
            var query = queryable
                .Select(personalIncome => new PersonalIncomeTaxModel()
                {
                    Id = personalIncome.Id,
                    CustomerId = personalIncome.CustomerId,
                    BranchId = personalIncome.BranchId,
                    NoticeissuedId = personalIncome.NoticeissuedId,
                    THDon = personalIncome.THDon,
                    Pban = personalIncome.Pban,
                    MSCTu = personalIncome.MSCTu,
                    KHCTu = personalIncome.KHCTu,
                    SCTu = personalIncome.SCTu ?? 0,
                    NLap = personalIncome.NLap,
                    DateOfSign = personalIncome.DateStatusDK,
                    SignXmlFile = personalIncome.SignedXML,
                    IvoiceUrl = personalIncome.IvoiceUrl,
                    Status = personalIncome.Status,
                    StatusHD = personalIncome.StatusHD,
                    CusDocTemptCode = personalIncome.CusDocTemptCode,
                    DocumentCode = personalIncome.DocumentCode,
                    GChu = personalIncome.GChu,
                    Notes = personalIncome.Notes,
                    CreateBy = personalIncome.CreateBy,
                    CreateDate = personalIncome.CreateDate,
                    ModifiedBy = personalIncome.ModifiedBy,
                    UpdateDate = personalIncome.UpdateDate,
                    TCTen = personalIncome.TCTen,
                    TCMST = personalIncome.TCMST,
                    TCDChi = personalIncome.TCDChi,
                    TCSDThoai = personalIncome.TCSDThoai,
                    NNTTen = personalIncome.NNTTen,
                    NNTQTich = personalIncome.NNTQTich,
                    NNTCNCTru = personalIncome.NNTCNCTru,
                    NNTSDThoai = personalIncome.NNTSDThoai,
                    NNTDChi = personalIncome.NNTDChi,
                    NNTDCTDTu = personalIncome.NNTDCTDTu,
                    NNTMST = personalIncome.NNTMST,
                    NNTCMND = personalIncome.NNTCMND,
                    NNTNgCCMND = personalIncome.NNTNgCCMND,
                    NNTNCCMND = personalIncome.NNTNCCMND,
                    Email = personalIncome.Email,
                    KTNhap = personalIncome.KTNhap,
                    TKTNhap = personalIncome.TKTNhap,
                    Thangs = personalIncome.Thangs,
                    Nam = personalIncome.Nam,
                    BHiemBatBuoc = personalIncome.BHiemBatBuoc,
                    TTNCThue = personalIncome.TTNCThue,
                    TTNTThue = personalIncome.TTNTThue,
                    SThue = personalIncome.SThue,
                    STNCDNhan = personalIncome.STNCDNhan,
                    IsAdjusted = personalIncome.IsAdjusted,
                    IsChange = personalIncome.IsChange,
                    PITAdjustedId = personalIncome.PITAdjustedId,
                    PITChangeId = personalIncome.PITChangeId,
                    AdjustedDate = personalIncome.AdjustedDate,
                    ChangedDate = personalIncome.ChangedDate,
                    CancelledDate = personalIncome.CancelledDate,
                    CancelledReason = personalIncome.CancelledReason,
                    UrlPITDelete = personalIncome.UrlPITDelete,
                    Img2 = personalIncome.Img2,
                });

            // Orders by calendar day, then KHCTu, then SCTu. Records belonging to different
            // customers are interleaved in that order rather than grouped by customer, and the
            // ordering must come before Skip.
            query = query.OrderBy(report => DbFunctions.TruncateTime(report.NLap)).ThenBy(report => report.KHCTu).ThenBy(report => report.SCTu).AsNoTracking();

            // tổng records
            total = query.AsNoTracking().Select(report => report.Id).Count();
            // phân trang
            if (skip > 0)
            {
                // Applied only when skip is positive. A skip equal to or beyond total yields an
                // empty page while total still reports the full count.
                query = query.Skip(skip).AsNoTracking();
            }
            // A non-positive take returns all remaining rows after skip, which can be every
            // matching record across all listed customers.
            if (take > 0)
            {
                // Example: with customerIds {3, 8}, 12 matching rows, skip = 10 and take = 5,
                // total is 12 and the page holds the last 2 rows.
                query = query.Take(take).AsNoTracking();
            }
            // Returns the deferred page query; the database is read when the caller enumerates it,
            // and the rows are not tracked by the context.
            return query.AsNoTracking();
        }
    }
}
