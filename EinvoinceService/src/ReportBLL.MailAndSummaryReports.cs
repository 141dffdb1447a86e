/*
 * Builds one customer's report lists from invoice, mail send history, summary declaration and
 * invoice detail data. Each public method starts from a DAL GetAll query limited to that
 * customer's ID, then narrows it with optional filters that are skipped when their parameter is
 * zero, empty, null or negative. It then projects the rows to a report model and materializes
 * them. Several methods finish in memory, adding status labels or joined product names, dropping
 * rows or re-sorting. The methods share only the class's DAL fields and mapper, and none relies on
 * another being called first.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        #region InvoiceTotal
        /// <summary>
        /// Báo cáo lịch sử gửi mail hóa đơn điện tử
        /// </summary>
        /// <param name="CustomerId"> id khach hang</param>
        /// <param name="BranchId"></param>
        /// <param name="Symbol"></param>
        /// <param name="TemptCode"></param>
        /// <param name="InvoiceNumber"></param>
        /// <param name="FDate"> tu ngay</param>
        /// <param name="TDate"> den ngay</param>
        /// <returns></returns>
        public List<ReportSendMailModel> GetReportSendMail(int CustomerId, int BranchId = 0, string Symbol = "", string TemptCode = "", int InvoiceNumber = 0, DateTime? FDate = null, DateTime? TDate = null)
        {
            var result = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId);
            if (BranchId > 0)
            {
                result = result.Where(e => e.BranchId == BranchId);
            }
            if (!string.IsNullOrEmpty(Symbol))
            {
                result = result.Where(e => e.Symbol == Symbol);
            }
            if (!string.IsNullOrEmpty(TemptCode))
            {
                result = result.Where(e => e.TemptCode == TemptCode);
            }
            if (InvoiceNumber > 0)
            {
                result = result.Where(e => e.InvoiceNumber == InvoiceNumber);
            }
            if (FDate != null)
            {
                // Both date bounds are tested on the same send, so an invoice passes only when one
                // of its sends lies inside the range, and only sends inside the range are listed.
                result = result.Where(e => e.HistorySendEmaill.Any(i => i.DateSend >= FDate && (TDate == null || i.DateSend <= TDate)));
            }
            if (TDate != null)
            {
                // When only TDate is given, this is the sole date test on the invoice; when FDate
                // is also given, the filter above already implies it.
                result = result.Where(e => e.HistorySendEmaill.Any(i => i.DateSend <= TDate));
            }
            // This drops invoices that were never mailed. It matters mostly when no dates are
            // given, since the date filters already require a matching send.
            result = result.Where(e => e.HistorySendEmaill.Count > 0);
            // Produces one row per send, not per invoice. Sends are filtered again by the same
            // inclusive range, so an invoice sent three times with two sends in range yields two
            // rows. A null DateSend is shown as the current time, and a null Status as 1.
            return result.SelectMany(e => e.HistorySendEmaill.Where(i => (FDate == null || i.DateSend >= FDate) && (TDate == null || i.DateSend <= TDate)).ToList().Select(i => new ReportSendMailModel()
            {
                Id = i.Id,
                To = i.Receiver,
                BCC = i.Bcc,
                CC = i.Cc,
                CustomerName = e.CompanyName,
                InvoiceNumber = e.InvoiceNumber,
                SendMailDate = i.DateSend == null ? DateTime.Now : i.DateSend.Value,
                Status = i.Status == null ? 1 : i.Status.Value,
                Symbol = e.Symbol,
                TemptCode = e.TemptCode,
                Message = i.Message,
                Error = i.Error,
            })).ToList();
        }
        /// <summary>
        /// Builds every send row for the customer and then picks the one whose send-history Id
        /// matches, so the Id is matched per send and not per invoice.
        /// </summary>
        public ReportSendMailModel GetReportSendMailById(int CustomerId, int Id)
        {
            var result = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId).Where(e => e.HistorySendEmaill.Count > 0)
            .SelectMany(e => e.HistorySendEmaill.ToList().Select(i => new ReportSendMailModel()
            {
                Id = i.Id,
                To = i.Receiver,
                BCC = i.Bcc,
                CC = i.Cc,
                CustomerName = e.CompanyName,
                InvoiceNumber = e.InvoiceNumber,
                SendMailDate = i.DateSend == null ? DateTime.Now : i.DateSend.Value,
                Status = i.Status == null ? 1 : i.Status.Value,
                Symbol = e.Symbol,
                TemptCode = e.TemptCode,
                Message = i.Message,
                Error = i.Error,
            })).ToList();
            // The Id match runs in memory after ToList. If no send has that Id, the result is
            // null.
            return result.Where(e => e.Id == Id).FirstOrDefault();
        }
        #endregion

        #region Bảng tổng hợp dữ liệu hdon
        /// <summary>
        /// Returns one row per declaration product line, combining the declaration's header fields
        /// with the product's amounts. Declarations with no product lines drop out because the join
        /// is an inner join.
        /// </summary>
        public List<ReportBTHDLModel> ReportBTHDL(int CustomerId, DateTime FDate, DateTime TDate, int status)
        {
            // Status 3 is always excluded, even when status asks for it, because this filter
            // applies before the status filter.
            var sql = _declaration400DAL.GetAll().Where(e => e.CustomerID == CustomerId && e.Status != 3);

            // Both NLap bounds are inclusive and required; unlike the other reports, there is no
            // null date here.
            sql = sql.Where(e => FDate <= e.NLap && e.NLap <= TDate);

            // A negative status means any status other than 3; zero or more keeps only that exact
            // value.
            if (status >= 0)
            {
                sql = sql.Where(e => e.Status == status);
            }

            // The declaration IDs are fetched first so that the product query reads only lines
            // belonging to the matching declarations.
            int[] Ids400 = sql.Select(k => k.ID).ToArray();

            var sql2 = _declaration400ProductDAL.GetAll().Where(k => Ids400.Contains(k.Declaration400Id));

            // A declaration with four product lines produces four rows that repeat the same ID400,
            // SBTHDLieu and NLap.
            List<ReportBTHDLModel> list = sql.Join(sql2, BTH => BTH.ID, BTHP => BTHP.Declaration400Id, (BTH, BTHP) => new ReportBTHDLModel
            {
                ID400 = BTH.ID,
                SBTHDLieu = BTH.SBTHDLieu,
                LKDLieu = BTH.LKDLieu,
                LDau = BTH.LDau,
                BSLThu = BTH.BSLThu,
                NLap = BTH.NLap,
                KDLieu = BTH.KDLieu,
                MTLoi = BTH.MTLoi,


                ProductCode = BTHP.ProductCode,
                ProductName = BTHP.ProductName,
                Unit = BTHP.Unit,
                Number = BTHP.Number,
                TotalMoney = BTHP.TotalMoney,
                Tax = BTHP.Tax,
                AmountTax = BTHP.AmountTax,
                TotalMoneyAfterTax = BTHP.TotalMoneyAfterTax,
                LKDLDChinh = BTHP.LKDLDChinh,
                KDLDChinh = BTHP.KDLDChinh,


                Status = BTH.Status,
            }).ToList();

            if (list != null)
            {
                // Adds a display label for status values 0, 1 and 2; any other value gets an empty
                // string.
                list = list.Select(invoice =>
                {
                    if (invoice.Status == 0)
                    {
                        invoice.strStatus = "Mới tạo";
                    }
                    else if (invoice.Status == 1)
                    {
                        invoice.strStatus = "Đã ký và gửi";
                    }
                    else if (invoice.Status == 2)
                    {
                        invoice.strStatus = "Hợp lệ";
                    }
                    else if (invoice.Status == 2)
                    {
                        invoice.strStatus = "Không hợp lệ";
                    }
                    else
                    {
                        invoice.strStatus = string.Empty;
                    }
                    return invoice;
                }).ToList();

                // Sorts by NLap only, so rows with the same NLap keep the order the join returned
                // them in.
                return list.OrderBy(k => k.NLap).ToList();
            }

            return null;
        }
        #endregion

        #region Báo cáo thống kê hóa đơn đã ban hanh
        /// <summary>
        /// Lists the customer's invoices, optionally narrowed by branch, template code, symbol and
        /// an inclusive invoice-date range. Each row gets the product names of its detail lines.
        /// </summary>
        public List<ReportSoldOutModel> GetReportSoldOut(int CustomerId, int BranchId, string TemptCode, string Symbol, DateTime? FDate = null, DateTime? TDate = null)
        {
            var sql = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId);
            if (BranchId > 0)
            {
                sql = sql.Where(e => e.BranchId == BranchId);
            }
            if (!string.IsNullOrEmpty(TemptCode))
            {
                sql = sql.Where(e => e.TemptCode == TemptCode);
            }
            if (!string.IsNullOrEmpty(Symbol))
            {
                sql = sql.Where(e => e.Symbol == Symbol);
            }
            if (!string.IsNullOrEmpty(Symbol))
            {
                sql = sql.Where(e => e.Symbol == Symbol);
            }
            if (FDate != null)
            {
                sql = sql.Where(e => FDate <= e.DateofInvoice);
            }
            if (TDate != null)
            {
                sql = sql.Where(e => e.DateofInvoice <= TDate);
            }

            var result = sql.Select(e => new ReportSoldOutModel
            {
                Id = e.Id,
                TemptCode = e.TemptCode,
                Symbol = e.Symbol,
                InvoiceNumber = e.InvoiceNumber,
                DateofInvoice = e.DateofInvoice,
                ContractName = e.ContractName,
                CompanyTaxcode = e.CompanyTaxcode,
                CompanyName = e.CompanyName,
                CompanyAdd = e.CompanyAdd,
                Status = e.Status,
                TotalMoneyNoTax = e.TotalMoneyNoTax,
                MoneyTax = e.MoneyTax,
                TotalMoney = e.TotalMoney,
            }).ToList();

            // Detail lines for all listed invoices are loaded in a single query, then matched to
            // each invoice in memory by IvoiceId.
            long[] invId = result.Select(e => e.Id).ToArray();
            var resultDetail = invoiceDetailDAL.GetAll().Where(e => invId.Contains(e.IvoiceId));
            List<tblIvoiceDetail> dataDetail = resultDetail.ToList();

            // Rebuilds the list so that each model carries its own product names; the same model
            // objects are mutated and returned.
            result = result.Select(e =>
            {
                var invoiceDetail = dataDetail.Where(k => k.IvoiceId == e.Id).ToList();
                if (invoiceDetail != null)
                {
                    string[] arrProdCode = invoiceDetail.Select(o => o.ProductName).ToArray();
                    // Product names are joined in detail order, so products A and B give "A, B".
                    // An invoice with no detail lines gets an empty string.
                    e.stringProduct = String.Join(", ", arrProdCode);
                }
                return e;
            }).ToList();

            return result;
        }
        #endregion

        #region Báo cáo hóa đơn điện từ

        /// <summary>
        ///  Báo cáo hóa đơn điện tử (Mẫu số C21-TH)
        /// </summary>
        /// <param name="FDate"></param>
        /// <param name="TDate"></param>
        /// <returns></returns>
        public List<RptInvoiceModel> RptHDDT(DateTime? FDate, DateTime? TDate, int customerId, int branchId = 0)
        {
            // Lists invoices for the C21-TH report; branchId 0 includes every branch.
            var sql = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId);
            // Invoices with status 4, 7, 10 or 11 never appear in this report, whatever the other
            // filters are.
            sql = sql.Where(e => e.Status != 4 && e.Status != 7
            && e.Status != 10 && e.Status != 11);
            if (FDate != null)
            {
                sql = sql.Where(e => e.DateofInvoice >= FDate);
            }
            if (TDate != null)
            {
                sql = sql.Where(e => e.DateofInvoice <= TDate);
            }
            if (branchId > 0)
            {
                sql = sql.Where(e => e.BranchId == branchId);
            }
            // InvoiceNumber is turned into a string here, so any later ordering by it would be by
            // text rather than by number.
            var result = sql.Select(e => new RptInvoiceModel
            {
                InvoiceNumber = e.InvoiceNumber.ToString(),
                DateofInvoice = e.DateofInvoice,
                CompanyName = e.CompanyName,
                Symbol = e.Symbol,
                DateofSign = e.DateofSign,
                IvoiceCode = e.IvoiceCode,
            }).ToList();
            if (result == null)
            {
                return null;
            }
            else
            {
                // Runs in memory after ToList: rows whose Symbol starts with "6" are removed, and
                // the rest are ordered by invoice date.
                return result.Where(data => data.Symbol.Substring(0, 1) != "6").OrderBy(data => data.DateofInvoice).ToList();
            }
        }
        #endregion

        /// <summary>
        /// Tra cứu hdon bị thay thế - Điều chỉnh
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="fd"></param>
        /// <param name="td"></param>
        /// <param name="symbol"></param>
        /// <param name="temptCode"></param>
        /// <param name="branchId"></param>
        /// <param name="masterSeeAll"></param>
        /// <returns></returns>
        public List<InvoiceListModel> GetListCancelInvoices(int customerId = 0, DateTime? fd = null, DateTime? td = null, string symbol = "", string temptCode = "", int branchId = 0, bool masterSeeAll = true, bool? InvoiceCQT = null, int StatusHD = -1)
        {
            // An invoice qualifies if its status is 5 or if either delete field (content or URL)
            // is non-empty. It needs only one of the three.
            var sql = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId && (e.Status == 5 || (!string.IsNullOrEmpty(e.ContentInvoiceDelete)) || (!string.IsNullOrEmpty(e.UrlInvoiceDelete))));
            // A null InvoiceCQT keeps invoices of both CQT values.
            if (InvoiceCQT != null)
            {
                sql = sql.Where(e => e.CQT == InvoiceCQT);
            }

            if (fd != null)
            {
                sql = sql.Where(e => e.DateofInvoice >= fd);
            }
            if (td != null)
            {
                sql = sql.Where(e => e.DateofInvoice <= td);
            }
            // branchId 0 with masterSeeAll true keeps every branch. With masterSeeAll false, it
            // keeps only invoices with no branch (null or 0).
            if (branchId != 0)
            {
                sql = sql.Where(e => e.BranchId == branchId);
            }
            else if (!masterSeeAll)
            {
                sql = sql.Where(e => e.BranchId == null || e.BranchId == 0);
            }
            if (!string.IsNullOrEmpty(temptCode))
            {
                sql = sql.Where(e => e.TemptCode == temptCode);
            }
            if (!string.IsNullOrEmpty(symbol))
            {
                sql = sql.Where(e => e.Symbol == symbol);
            }
            if (StatusHD > -1)
            {
                // The status on the linked InvoiceMessage is used when one exists; otherwise the
                // invoice's own StatusHD is compared. The default of -1 skips this filter.
                sql = sql.Where(e => (e.InvoiceMessage != null && e.InvoiceMessage.StatusHD == StatusHD) || (e.InvoiceMessage == null && e.StatusHD == StatusHD));
            }
            sql = sql.OrderBy(e => e.DateofInvoice);
            // The list is re-sorted after mapping by calendar day, then by invoice number, so
            // invoices from the same day appear in number order whatever their time of day.
            return mapper.Map<List<tblIvoice>, List<InvoiceListModel>>(sql.ToList()).OrderBy(e => e.DateOfInvoice.Date).ThenBy(e => e.InvoiceNumber).ToList();
        }


    }
}
