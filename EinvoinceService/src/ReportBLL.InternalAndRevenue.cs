/*
 * Builds reporting data for e-invoices, along with two helpers: one cuts a substring between two
 * markers, and one composes an invoice code from a database sequence. ReportInternal goes from
 * invoices dated in a range, to customers in one province, to each customer's issuance notices,
 * and yields one row per notice that has invoices past status 1. ReportRevenueInvoice loads a
 * customer's accepted invoices and groups them in memory by buyer tax code. GetReportRevenueModel
 * returns a deferred, ordered query of the same kind of rows, and its count is written to an out
 * parameter.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using Library;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        /// <summary>
        ///dùng để cắt chuỗi
        /// </summary>
        public static string ExtractStringBetween2String(string FullText, string StartString, string EndString)
        {

            // The search for EndString starts just after the first StartString, so an EndString
            // that only occurs earlier is not matched.
            int FromIndex = FullText.IndexOf(StartString) + StartString.Length;
            int ToIndex = FullText.IndexOf(EndString, FromIndex);

            // When EndString is not found after the start, ToIndex is -1, the length becomes
            // negative and Substring throws.
            string extractText = FullText.Substring(FromIndex, ToIndex - FromIndex);
            return extractText;

        }

        public string GetInvoiceCode()
        {
            var PrefixText = GenerateRandomCode.RandomCodeByDate();

            var strQuery = string.Format(@"select next value for InvoiceCode");
            // FirstOrDefault turns an empty result into 0, which the padding below makes "000000".
            var ketqua = DatabaseFactory.Get().Database.SqlQuery<long>(strQuery).FirstOrDefault().ToString();

            // Left-pads the sequence value with zeros to six digits, e.g. 42 becomes "000042";
            // values of six or more digits are kept as they are.
            for (int i = ketqua.Length; i < 6; i++)
            {
                ketqua = "0" + ketqua;

            }
            // The code is the date-based prefix, then the padded sequence number, then the output
            // of RandomCode(2).
            return PrefixText + ketqua + GenerateRandomCode.RandomCode(2);

        }

        public List<ReportInternalModel> ReportInternal(DateTime? Fromdate, DateTime? Todate, string AreaCode, int Type = 0)
        {
            // Rejects a missing area and the value "0" before any query runs.
            if (string.IsNullOrEmpty(AreaCode) || AreaCode == "0")
            {
                throw new BusinessException("Vui lòng chọn khu vực thuế quản lý.");
            }
            var customers = new List<tblCustomer>();
            var resultReport = new List<ReportInternalModel>();

            // An invoice is in range if either its creation date or its modification date falls
            // inside [Fromdate, Todate], both ends included.
            var tmpInvoice = invoiceDAL.GetAll().Where(e => (e.CreateDate >= Fromdate && e.CreateDate <= Todate) || (e.ModifiedDate >= Fromdate && e.ModifiedDate <= Todate));
            var customerids = tmpInvoice.Select(e => e.CustomerID).Distinct().ToArray();
            var query = customerDAL.GetAll();
            // More than 1000 distinct customer ids are loaded in batches of 1000 through raw SQL;
            // smaller sets use a LINQ Contains filter.
            if (customerids.Count() > 1000)
            {
                // Rounds the batch count up, e.g. 2500 ids give 2 full batches plus 1 for the
                // remaining 500, so 3 batches covering 0–999, 1000–1999 and 2000–2499.
                int part = customerids.Count() / 1000;
                if (customerids.Count() % 1000 > 0) part++;

                for (int i = 0; i < part; i++)
                {
                    var beginRow = i * 1000;
                    var rowPerPart = 1000;
                    // Sorting before Skip/Take makes each batch a fixed, non-overlapping slice of
                    // the ids.
                    var tmp = customerids.OrderBy(e => e).Skip(beginRow).Take(rowPerPart).ToArray();
                    var splitids = string.Join(",", tmp);
                    // The SQL that the unfiltered customer query generates gets a WHERE clause
                    // appended; the area code goes in as a SqlParameter, while the ids are numbers
                    // joined straight into the text.
                    var queryItem = query.ToString();
                    queryItem += " where id in (" + splitids + ")";
                    queryItem += " and ProvinceId = @areaCode";

                    var customerSql = DatabaseFactory.Get().Database.SqlQuery<tblCustomer>(queryItem, new SqlParameter("@areaCode", AreaCode)).ToList();
                    customers.AddRange(customerSql);
                }
            }
            else
            {
                customers = query
                    .Where(e => customerids.Contains(e.Id) && e.ProvinceId == AreaCode)
                    .ToList();
            }
            foreach (var cus in customers)
            {
                // Runs against the database again for each customer, reusing the date filter of
                // tmpInvoice.
                var listInvoice = tmpInvoice.Where(e => e.CustomerID == cus.Id).ToList();
                if (listInvoice != null && listInvoice.Count >= 1)
                {
                    var noticeIds = listInvoice.Select(e => e.NoticeissuedId).Distinct().ToArray();
                    // Only notices referenced by this customer's invoices and not in status 3 are
                    // reported.
                    var notices = noticeissuedDAL.GetAll().Where(e => noticeIds.Contains(e.Id) && e.Status != 3).ToList();

                    foreach (var notice in notices)
                    {
                        var invoicesByNotice = listInvoice.Where(e => e.NoticeissuedId == notice.Id).ToList();
                        if (invoicesByNotice.Count > 0)
                        {
                            // The agency name falls back to an empty string when the customer's
                            // AgencyId matches no agency.
                            var tmpAgencyName = agencyDAL.GetAll().FirstOrDefault(e => e.Id == cus.AgencyId) == null ? "" : agencyDAL.GetAll().FirstOrDefault(e => e.Id == cus.AgencyId).Name;

                            // Builds one candidate row per invoice, but only the first is used
                            // below, so the seller address, email and phone come from the first
                            // invoice under the notice.
                            var resultItem = invoicesByNotice.Select(e => new ReportInternalModel()
                            {
                                NoticeId = notice.Id,
                                Taxcode = cus.Taxcode,
                                CompanyName = cus.Name,
                                Address = e.SellerCompanyAddress,
                                Email = e.SellerEmail,
                                PhoneNumber = e.SellerPhoneNumber,
                                TemptCode = e.TemptCode,
                                Symbol = notice.Symbol,
                                FromNumber = notice.FromNumber,
                                ToNumber = notice.ToNumber,
                                Quantity = Convert.ToInt32(notice.ToNumber) - Convert.ToInt32(notice.FromNumber) + 1,
                                AgencyName = tmpAgencyName,
                            });
                            var data = resultItem.FirstOrDefault();
                            // check is the highest invoice number among invoices not in status 1,
                            // or 0 when every invoice is in status 1; such notices produce no row.
                            var check = invoicesByNotice.Where(e => e.Status != 1).Select(e => e.InvoiceNumber).DefaultIfEmpty(0).Max();
                            if (check >= 1)
                            {
                                var tmp = invoicesByNotice.Where(e => e.NoticeissuedId == data.NoticeId).ToList();
                                // With Type > 0 the row lists status-1 invoice numbers below that
                                // highest number, e.g. with numbers 1–5 and status 1 on 2 and 4 it
                                // gets "2,4"; notices with none are skipped. Otherwise the row
                                // carries the notice's CurrentNumber.
                                if (Type > 0)
                                {
                                    var notSignedNumbers = tmp.Where(e => e.Status == 1 && e.InvoiceNumber < check).Select(ee => ee.InvoiceNumber).ToArray();
                                    if (notSignedNumbers == null || notSignedNumbers.Count() <= 0)
                                    {
                                        continue;
                                    }
                                    data.NotSignedNumber = string.Join(",", notSignedNumbers);
                                }
                                else
                                {
                                    data.SignedQuantity = notice.CurrentNumber;
                                }
                                // Labels the row from the template code prefix; any other prefix
                                // leaves Type unset.
                                if (data.TemptCode.StartsWith("01GTK"))
                                {
                                    data.Type = "Hóa Đơn GTGT";
                                }
                                else if (data.TemptCode.StartsWith("02GTT"))
                                {
                                    data.Type = "Hóa Đơn bán hàng";
                                }
                                else if (data.TemptCode.StartsWith("03XKNB"))
                                {
                                    data.Type = "Phiếu XKKVCNB";
                                }
                                resultReport.Add(data);
                            }
                        }
                    }
                }
            }
            return resultReport;
        }

        private List<ReportInternalModel> ReOrderReport(List<ReportInternalModel> data)
        {
            return new List<ReportInternalModel>();
        }

        public List<ListReportRevenueModel> ReportRevenueInvoice(int CustomerID, DateTime? fromDate = null, DateTime? toDate = null, string TemptCode = "", string Symbol = "")
        {
            // Only notices of this customer in status 2 or 5 contribute invoices.
            var noticeIds = noticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerID && (e.Status == 5 || e.Status == 2)).Select(e => e.Id).ToArray();
            // Keeps the customer's invoices on those notices that are not in status 5 and whose
            // linked message has StatusHD 3.
            var query = invoiceDAL.GetAll().Include(e => e.InvoiceMessage).Where(e => e.CustomerID == CustomerID && noticeIds.Contains(e.NoticeissuedId) && e.Status != 5
            && e.InvoiceMessage != null && e.InvoiceMessage.StatusHD == 3);
            if (!string.IsNullOrWhiteSpace(TemptCode))
            {
                query = query.Where(e => e.TemptCode == TemptCode);
            }
            if (!string.IsNullOrWhiteSpace(Symbol))
            {
                query = query.Where(e => e.Symbol == Symbol);
            }
            // The date filter applies only when both bounds are given, and it excludes invoices
            // dated exactly on either bound.
            if (fromDate != null && toDate != null)
            {
                query = query.Where(e => e.DateofInvoice > fromDate && e.DateofInvoice < toDate);
            }
            var lstData = query.ToList();
            // Runs a second database query for the distinct buyer tax codes, while the rows
            // themselves come from lstData already in memory.
            var comTaxcode = query.Select(e => e.CompanyTaxcode).Distinct().ToArray();
            var lstResult = new List<ListReportRevenueModel>();
            foreach (var item in comTaxcode)
            {
                var tmpcomTaxCode = item;
                var tmplsttmp = lstData.FirstOrDefault(e => e.CompanyTaxcode == tmpcomTaxCode);
                var resultitem = new ListReportRevenueModel();
                resultitem.CompanyTaxcode = tmpcomTaxCode;
                // The group's name comes from its first invoice; a blank name is shown as "Khách
                // lẻ".
                resultitem.CompanyName = tmplsttmp.CompanyName;
                resultitem.CompanyName = !string.IsNullOrWhiteSpace(resultitem.CompanyName) ? resultitem.CompanyName : "Khách lẻ";
                var tmpReportRevenue = new List<ReportRevenueModel>();
                var lsttmp1 = lstData.Where(e => e.CompanyTaxcode == tmpcomTaxCode).ToList();
                foreach (var lsttmp in lsttmp1)
                {
                    var reportItem = new ReportRevenueModel();
                    reportItem.DateofInvoice = lsttmp.DateofInvoice;
                    reportItem.TemptCode = lsttmp.TemptCode;
                    reportItem.Symbol = lsttmp.Symbol;
                    reportItem.InvoiceNumber = lsttmp.InvoiceNumber;
                    // For invoice type 11 or 12 the pre-tax amount is the total after discount;
                    // every other type uses TotalMoneyNoTax.
                    reportItem.TotalMoneyNoTax = lsttmp.InvoiceTypeType == 11 || lsttmp.InvoiceTypeType == 12 ? lsttmp.TotalMoneyAfterDiscount : lsttmp.TotalMoneyNoTax;
                    reportItem.MoneyTax = lsttmp.MoneyTax;
                    reportItem.TotalMoney = lsttmp.TotalMoney;
                    reportItem.Status = lsttmp.Status;
                    reportItem.IvoiceUrl = lsttmp.IvoiceUrl;
                    reportItem.MoneyCode = lsttmp.MoneyCode;
                    // Null adjustment and change flags are reported as 0.
                    reportItem.IsAdjusted = lsttmp.IsAdjusted ?? 0;
                    reportItem.IsChange = lsttmp.IsChange ?? 0;
                    tmpReportRevenue.Add(reportItem);
                }
                resultitem.ReportRevenue = tmpReportRevenue;
                lstResult.Add(resultitem);
            }
            return lstResult.ToList();
        }

        public IQueryable<ReportRevenueModel> GetReportRevenueModel(out int total, int customerID = 0, int branchID = 0, DateTime? fromDate = null, DateTime? toDate = null, string temptCode = "", string symbol = "", string companyTaxcode = "", int status = 0)
        {
            int[] statusNotAllow = { 1, 5, 9 }; // bỏ trạng thái hóa đơn như xóa, bỏ, từ chối, hủy
            // TemptCode and Symbol are compared for equality only when a value is given. The rows
            // where TemptCode is "6" are excluded.
            var query = invoiceDAL.GetAll().Include(e => e.InvoiceMessage)
                .Where(e => e.CustomerID == customerID
                && !statusNotAllow.Contains(e.Status) && e.InvoiceMessage != null && e.InvoiceMessage.StatusHD == 3 && e.TemptCode != "6").AsNoTracking();
            // Every following filter is optional and is added only when its argument is non-empty
            // or positive, so callers with no arguments get all eligible rows of customer 0.
            if (!string.IsNullOrEmpty(temptCode))
            {
                query = query.Where(e => e.TemptCode == temptCode).AsNoTracking();
            }
            if (!string.IsNullOrEmpty(symbol))
            {
                query = query.Where(e => e.Symbol == symbol).AsNoTracking();
            }
            if (branchID > 0)
            {
                query = query.Where(e => e.BranchId == branchID).AsNoTracking();
            }
            // Unlike ReportRevenueInvoice, each date bound is independent here and both are
            // inclusive.
            if (fromDate.HasValue)
            {
                query = query.Where(e => e.DateofInvoice >= fromDate).AsNoTracking();
            }
            if (toDate.HasValue)
            {
                query = query.Where(e => e.DateofInvoice <= toDate).AsNoTracking();
            }
            if (!string.IsNullOrEmpty(companyTaxcode))
            {
                query = query.Where(e => e.CompanyTaxcode == companyTaxcode).AsNoTracking();
            }
            if (status > 0)
            {
                query = query.Where(e => e.Status == status).AsNoTracking();
            }
            var rp = query.AsNoTracking().Select(invoice => new ReportRevenueModel()
            {
                CompanyName = invoice.CompanyName,
                CompanyTaxcode = invoice.CompanyTaxcode,
                ContractName = invoice.ContractName,
                DateofInvoice = invoice.DateofInvoice,
                TemptCode = invoice.TemptCode,
                Symbol = invoice.Symbol,
                InvoiceNumber = invoice.InvoiceNumber,
                TotalMoneyNoTax = invoice.InvoiceTypeType == 11 || invoice.InvoiceTypeType == 12 ? invoice.TotalMoneyAfterDiscount : invoice.TotalMoneyNoTax,
                MoneyTax = invoice.MoneyTax,
                TotalMoney = invoice.TotalMoney,
                Status = invoice.Status,
                IvoiceUrl = invoice.IvoiceUrl,
                MoneyCode = invoice.MoneyCode,
                IsAdjusted = invoice.IsAdjusted ?? 0,
                IsChange = invoice.IsChange ?? 0
            });
            // Rows are ordered by tax code, then date, then number, which gives callers a stable
            // order for paging the returned query.
            rp = rp.AsNoTracking().OrderBy(e => e.CompanyTaxcode).ThenBy(e => e.DateofInvoice).ThenBy(e => e.InvoiceNumber);
            // Count runs its own database query; the returned query stays deferred and runs again
            // when the caller enumerates it, so both results reflect the data at different
            // moments.
            total = rp.AsNoTracking().Count();
            return rp.AsNoTracking();
        }
    }

}
