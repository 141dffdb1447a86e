/*
 * Builds an invoice usage report for one customer, with one row per issuance range (notice) that
 * has invoices signed in the period. Each row gives the opening stock, the span of numbers used,
 * the removed numbers and the closing stock. Template records narrow the ranges to the customer
 * and an optional template code. Ranges that another live range names through its change id are
 * dropped as rows, and the later range merges in extra invoice rows from GetBc26. The lowest and
 * highest invoice numbers found for a range drive all of its number figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using Library;
using Newtonsoft.Json;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        /// <summary>
        /// An empty temptcode or symbol, or a branchId of 0, means no filter on that field.
        /// Invoices are matched on sign date in the half-open window from fromDate up to, but not
        /// including, toDate.
        /// </summary>
        public List<PreciousReportModel> PreciousReport(int customerId, DateTime fromDate, DateTime toDate, string temptcode = "", string symbol = "", int branchId = 0)
        {
            var cmb = new
            {
                temptcode = temptcode,
                customerId = customerId,
                symbol = symbol,
                toDate = toDate,
                branchId=branchId,
                fromDate=fromDate
            };
            var x = invoiceTemptDAL.GetAll();
            var ln = x.Where(e => (cmb.temptcode == "" || cmb.temptcode == e.TemptCode) && e.CustomerID == cmb.customerId)
                      .Select(e => new
                      {
                          e.Id,
                          e.TemptCode,
                          e.CusivoiceTemptId,
                          e.type
                      }).ToList();

            // Ids of the customer's templates that pass the template code filter; only notices on
            // these templates are reported.
            var invoiceTemptIds = ln.Select(e => e.Id).Distinct().ToArray();
            // Collects the ids that other ranges point to as the range they change. A null change
            // id is treated as 0 and skipped, and ranges with status 3 are ignored here as they
            // are in the main query below.
            var allChangedIds = noticeissuedDAL.GetAll().Where(e => e.CustomerId == cmb.customerId && (e.NoticeissuedChangeId != null ? e.NoticeissuedChangeId : 0) > 0 && e.Status != 3)
                                               .OrderByDescending(e => e.Id).Select(e => e.NoticeissuedChangeId).ToList();

            // There is only an upper date bound, so ranges issued before fromDate still qualify.
            // Ordering by descending id sets the order of the report rows.
            var noticeissueds = noticeissuedDAL.GetAll()
                                               .Where(e => e.CustomerId == cmb.customerId
                                                        && (cmb.symbol == "" || cmb.symbol == e.Symbol)
                                                        && invoiceTemptIds.Contains(e.IvoiceTemptId)
                                                        && !allChangedIds.Contains(e.Id)
                                                        && e.Status != 3
                                                        && e.NoticeissuedDate < cmb.toDate)
                                               .Select(e => new
                                               {
                                                   e.Id,
                                                   e.IvoiceTemptId,
                                                   e.Symbol,
                                                   e.FromNumber,
                                                   e.ToNumber,
                                                   e.NumberDelete,
                                                   e.NoticeissuedChangeId,
                                                   e.Status,
                                                   e.BranchId
                                               }).OrderByDescending(e => e.Id).ToList();
            // The branch filter runs in memory on the already loaded list.
            if (cmb.branchId > 0)
            {
                noticeissueds = noticeissueds.Where(e => e.BranchId == cmb.branchId).ToList();
            }
            List<PreciousReportModel> result = new List<PreciousReportModel>();
            foreach (var notice in noticeissueds)
            {
                // A range with no invoices signed inside the window produces no row.
                var invoices = invoiceDAL.GetAll().Where(e => e.CustomerID == cmb.customerId && e.NoticeissuedId == notice.Id && e.DateofSign >= cmb.fromDate && e.DateofSign < cmb.toDate)
                               .Select(e => new InvoiceModel
                               {
                                   InvoiceNumber = e.InvoiceNumber,
                                   NoticeissuedId = e.NoticeissuedId,
                                   Status = e.Status,
                                   IsChange = e.IsChange,
                                   IsAdjusted = e.IsAdjusted,
                                   DateofInvoice = e.DateofInvoice
                               }).ToList();

                if (invoices.Count == 0)
                {
                    continue;
                }
                var item = new PreciousReportModel();
                // The join assumes the range has a template with a matching customer template. If
                // it does not, jcus is null and the type and template code are left empty.
                var jcus = noticeissuedDAL.GetAll().Where(s => s.Id == notice.Id)
                                          .Join(invoiceTemptDAL.GetAll(), a => a.IvoiceTemptId, b => b.Id, (a, b) => new { a, b })
                                          .Join(cusInvoiceTemptDAL.GetAll(), a => a.b.CusivoiceTemptId, c => (int?)c.Id, (a, c) => new {
                                              type = c.InvoiceType + "",
                                              TemptCode = a.b.TemptCode,
                                              Symbol = a.a.Symbol
                                          }).FirstOrDefault();
                item.TenLoaiHD = jcus?.type.Trim() == "1" ? "Hóa đơn giá trị gia tăng" :
                                 jcus?.type.Trim() == "2" ? "Hóa đơn bán hàng" :
                                 jcus?.type.Trim() == "4" ? "Phiếu xuất kho kiêm vận chuyển điện tử" :
                                 jcus?.type.Trim() == "6" ? "Phiếu xuất kho gửi đại lý" : "";
                item.MauSo = jcus?.TemptCode;
                item.KyHieu = notice.Symbol;
                // When this range changes an earlier one, GetBc26 is called with that earlier id
                // and fromDate, and its rows are appended. Their numbers then widen this row's
                // min/max span and can add to the removed count.
                if (notice.NoticeissuedChangeId != null && notice.NoticeissuedChangeId > 0)
                {
                    var bc2 = GetBc26(cmb.customerId, cmb.fromDate, notice.NoticeissuedChangeId != null ? (int)notice.NoticeissuedChangeId : 0);
                    if (bc2.Count > 0)
                    {
                        invoices.AddRange(bc2);
                    }
                }

                if (notice.Status == 5 && invoices.Count == 0)
                {
                   continue;
                }

                if (invoices.Count > 0)
                {
                    // Opening stock runs from the lowest number used in the period to the end of
                    // the range. For example, a minimum of 101 and a ToNumber of 500 give 500 -
                    // 101 + 1 = 400.
                    item.TonDauTuSo = invoices.Min(e => e.InvoiceNumber);
                }
                else
                {
                    var invoice = invoiceDAL.GetAll().Where(e => e.CustomerID == cmb.customerId &&
                                                       e.DateofSign <= cmb.fromDate && e.NoticeissuedId == notice.Id)
                                                       .Select(inv => inv.InvoiceNumber).DefaultIfEmpty(0).Max();
                    if(invoice == notice.ToNumber)
                    {
                        continue;
                    }
                    else if (invoice > 0)
                    {
                        item.TonDauTuSo  = invoice + 1;
                    }
                    else
                    {
                        item.TonDauTuSo = notice.FromNumber;
                    }
                }
                item.TonDauDenSo = notice.ToNumber;
                item.TonDauTong = (item.TonDauDenSo - item.TonDauTuSo) + 1;

                // The used span is inclusive from min to max, so gaps between numbers still count.
                // For example, numbers 101 to 150 give a total of 50.
                item.SuDungXoaHuyTuSo = invoices.Count == 0 ? 0 : invoices.Min(e => e.InvoiceNumber);
                item.SuDungXoaHuyDenSo = invoices.Count == 0 ? 0 : invoices.Max(e => e.InvoiceNumber);
                item.SuDungXoaHuyTong = invoices.Count == 0 ? 0 : item.SuDungXoaHuyDenSo - item.SuDungXoaHuyTuSo + 1;

                // Invoices with status 5 or 7, or with IsChange equal to 1, count as removed, and
                // their numbers are listed comma-separated in XoaSo.
                var xo = invoices.Where(e => e.Status == 5 || e.Status == 7 || (e.IsChange != null && e.IsChange == 1))
                                     .Select(e => e.InvoiceNumber).ToList();
                item.XoaTong = xo.Count;
                if (notice.NumberDelete > 0)
                {
                    // NumberDelete is non-null inside this check, so the ?? only guards the type.
                    // For example, a ToNumber of 500 and a NumberDelete of 451 give 49 and the
                    // text "451 - 500".
                    item.InvoiceTCancel = notice.ToNumber - notice.NumberDelete ?? 0;
                    item.InvoiceFCancel = string.Format("{0} - {1}", notice.NumberDelete, notice.ToNumber);
                }
                item.XoaSo = string.Join(", ", xo);
                // Used count is the inclusive span minus removed invoices minus whatever HuyTong
                // holds on the item, which this method never sets.
                item.SuDungTong = item.SuDungXoaHuyTong - item.XoaTong - item.HuyTong;

                // If the highest used number equals ToNumber, the range is exhausted and all
                // closing fields are 0. Otherwise closing stock runs from the next number to the
                // range end. For example, a max of 150 with a ToNumber of 500 gives 151 to 500, a
                // total of 350.
                item.TonCuoiTuSo = item.SuDungXoaHuyDenSo == item.TonDauDenSo ? 0 : item.SuDungXoaHuyDenSo == 0 ? item.TonDauTuSo : item.SuDungXoaHuyDenSo + 1;
                item.TonCuoiDenSo = item.SuDungXoaHuyDenSo == item.TonDauDenSo ? 0 : item.TonDauDenSo;
                item.TonCuoiTong = item.SuDungXoaHuyDenSo == item.TonDauDenSo ? 0 : (item.TonCuoiDenSo - item.TonCuoiTuSo) + 1;
                result.Add(item);
            }
            return result;
        }
    }
}
