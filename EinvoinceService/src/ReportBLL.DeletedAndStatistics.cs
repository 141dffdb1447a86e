/*
 * Builds three kinds of report data: a list of deleted or cancelled invoices for one customer, a
 * month-by-month count of invoices by status, and a list of customers whose contracts were created
 * in a date range. Each method starts from a DAL query and narrows it with optional filters before
 * running it. Lookup rows such as notices, templates, payment terms, users and customers are then
 * loaded in bulk by the ids collected from the results. They are matched to each row in memory
 * rather than queried once per row. The methods only read through the class's DAL members and
 * write nothing back.
 */
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
#region Bảng
using InvoiceEntity = Einvoince.DAL.tblIvoice;
using InvoiceTemptEntity = Einvoince.DAL.tblIvoiceTempt;
using NoticeissuedEntity = Einvoince.DAL.tblNoticeissued;
using UserEntity = Einvoince.DAL.tblUser;
using CustomerEntity = Einvoince.DAL.tblCustomer;
using PaymentTermsEntity = Einvoince.DAL.tblPaymentTerms;
using ContractEntity = Einvoince.DAL.tblContract;

#endregion
namespace Einvoince.Service
{
    public partial class ReportBLL:BLLBase
    {
        #region Báo cáo hóa đơn xóa
        /// <summary>
        /// Returns one customer's invoices with status 5 or 7, optionally limited to an inclusive
        /// date range where a null bound is not applied; a temptcodeid or symbolid of zero or less
        /// turns that filter off.
        /// </summary>
        public List<RptInvoiceModel> ReportDeletedInvoice(DateTime? fromdate, DateTime? todate, int customerid, int temptcodeid = 0, int symbolid = 0)
        {
            var resultquery = invoiceDAL.GetAll().
                Where(e =>e.CustomerID == customerid && (fromdate==null || fromdate <= e.DateofInvoice)
                && (todate == null || e.DateofInvoice <= todate) && (e.Status == 5 || e.Status == 7));
            //lọc theo mẫu số
            if (temptcodeid > 0)
            {
                // Turns the template filter into the ids of this customer's notices that use that
                // template, so invoices are kept only when their notice id is in this set.
                var noticIds = noticeissuedDAL.GetAll().Where(e => e.IvoiceTemptId == temptcodeid && e.CustomerId == customerid).Select(e => e.Id).ToArray();
                resultquery = resultquery.Where(e => noticIds.Contains(e.NoticeissuedId));
            }
            //lọc theo các kí hiệu
            if (symbolid > 0)
            {
                // symbolid is compared directly with the invoice's notice id, so this keeps only
                // the invoices of one notice.
                resultquery = resultquery.Where(e => e.NoticeissuedId == symbolid);
            }
            // ToList runs the filtered query once; everything after this works on the in-memory
            // list.
            var result = resultquery.Select(e => new RptInvoiceModel()
            {
                InvoiceNumber = e.InvoiceNumber.ToString(),
                DateofInvoice = e.DateofInvoice,
                CompanyTaxcode = e.CompanyTaxcode,
                Status = e.Status,
                TotalMoneyNoTax = e.TotalMoneyNoTax,
                MoneyTax = e.MoneyTax,
                CompanyName = e.CompanyName,
                CompanyAdd = e.CompanyAdd,
                PaymentTerm = e.PaymentTerm,
                OtherCharges = e.OtherCharges,
                OtherTax = e.OtherTax,
                Tax = e.Tax,
                ContractName = e.ContractName,
                ContentInvoiceDelete = e.ContentInvoiceDelete,
                ServiceCharge = e.ServiceCharge,
                ServiceTax = e.ServiceTax,
                ServiceAmountTax = e.ServiceAmountTax,
                TotalServiceAmount = e.TotalServiceAmount,
                TotalMoney = e.TotalMoney,
                TotalAmount = e.TotalAmount,
                NoticeissuedId = e.NoticeissuedId,
                CreateBy = e.CreateBy,
                IsAdjusted = e.IsAdjusted,
                IsChange = e.IsChange,
                Id = e.Id,
            }).ToList();
            // Loads the notices used by the results plus this customer's status-2 notices issued
            // before todate; later only entries whose id matches an invoice's notice id are used.
            var noticids = result.Select(e => e.NoticeissuedId).Distinct().ToArray();
            //lọc lấy các kỳ hiệu, mẫu số các hóa đơn
            var notice = noticeissuedDAL.GetAll().
                Where(e => noticids.Contains(e.Id) || (e.CustomerId == customerid && e.NoticeissuedDate < todate && e.Status == 2)).
                Select(e => new
                {
                    ein = e.Id,
                    FromNumber = e.FromNumber,
                    ToNumber = e.ToNumber,
                    Number = e.Number,
                    NumberDelete = e.NumberDelete,
                    IvoiceTemptId = e.IvoiceTemptId,
                    Symbol = e.Symbol,
                    NoticeissuedChangeId = e.NoticeissuedChangeId,
                }).ToList();
            // Templates, payment terms and users are each fetched in one query by the distinct ids
            // gathered here, then looked up per invoice inside the loop.
            var sampleIds = notice.Select(e => e.IvoiceTemptId).Distinct().ToArray();
            var samples = invoiceTemptDAL.GetAll().Where(e => sampleIds.Contains(e.Id)).ToList();
            var paymentTemCodes = result.Select(e => e.PaymentTerm).Distinct().ToList();
            var pays = paymentTermsDAL.GetAll().Where(e => paymentTemCodes.Contains(e.PaymentTermCode))
                .Select(e => new { PaymentTermName = e.PaymentTermName, PaymentTermCode = e.PaymentTermCode }).ToList();
            var userids = result.Select(e => e.CreateBy).Distinct().ToArray();
            var users = userDAL.GetAll().Where(e => userids.Contains(e.Id)).Select(e => new { Id = e.Id, UserName = e.UserName }).ToList();
            foreach (var invoice in result)
            {
                if (invoice == null)
                {
                    continue;
                }

                // Left-pads the number with zeros to seven characters and always adds at least one
                // zero: "123" gets "0000" and becomes "0000123", a six-digit number gets one zero,
                // and a seven-digit number also gets one zero and becomes eight characters.
                var temps = "0";
                var length = invoice.InvoiceNumber.ToString().Length;
                for (var i = 1; i < 7 - length; i++)
                {
                    temps += "0";
                }

                invoice.InvoiceNumber = temps + invoice.InvoiceNumber;
                // The stored payment term code is replaced by its name when a match exists;
                // otherwise the code stays in the field.
                var n = pays.FirstOrDefault(e => e.PaymentTermCode == invoice.PaymentTerm);
                if (n != null)
                {
                    invoice.PaymentTerm = n.PaymentTermName;
                }
                // Status 5 and status 7 invoices both receive this same label.
                invoice.TinhTrang = "Đã hủy";
                // Symbol and TemptCode stay unset when the invoice's notice, or that notice's
                // template, was not loaded.
                var noti = notice.FirstOrDefault(e => e.ein == invoice.NoticeissuedId);
                if (noti != null)
                {
                    invoice.Symbol = noti.Symbol;
                    var s = samples.FirstOrDefault(e =>e.Id== noti.IvoiceTemptId);
                    if (s != null)
                    {
                        invoice.TemptCode = s.TemptCode;
                    }
                }
                var u = users.FirstOrDefault(e => e.Id == invoice.CreateBy);
                if (u != null)
                {
                    invoice.UserName = u.UserName;
                }
            }
           

            // Sorting compares strings, so the zero padding is what makes numbers of up to six
            // digits sort in numeric order within each template code.
            return result.OrderBy(e => e.TemptCode).ThenBy(e => e.InvoiceNumber).ToList();
        }
        #endregion
        #region Thống kê
        /// <summary>
        /// Produces one row per calendar month from the month of the earliest matching invoice
        /// through the month of the latest, including months with no invoices. A branchId of zero
        /// or less counts all branches. The result is an empty list when the customer has no
        /// invoices.
        /// </summary>
        public List<ThongKeModel> ThongKe(int customerId, int branchId = 0)
        {
            var result = new List<ThongKeModel>();
            var invoices = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId);
            if (branchId > 0)
            {
                invoices = invoices.Where(e => e.BranchId == branchId);
            }
            if (invoices.Any())
            {
                DateTime min = invoices.Select(e => e.DateofInvoice).Min();
                DateTime max = invoices.Select(e => e.DateofInvoice).Max();
                // Only the first year starts from the earliest invoice's month, because startMon
                // is reset to 1 at the end of each year.
                int startMon = min.Month;

                for (int year = min.Year; year <= max.Year; year++)
                {
                    int maxMonth = 12;
                    if (year == max.Year)
                    {
                        maxMonth = max.Month;
                    }

                    for (int month = startMon; month <= maxMonth; month++)
                    {
                        var fd = new DateTime(year, month, 1);
                        // td is the last millisecond of the month, so the inclusive comparison
                        // covers the whole month without reaching the first instant of the next.
                        var td = fd.AddMonths(1).AddMilliseconds(-1);
                        var query = invoices.Where(e => fd <= e.DateofInvoice && e.DateofInvoice <= (td));
                        var item = new ThongKeModel();
                        // The month is not zero-padded, so March is written as the year followed
                        // by "-3".
                        item.Thang = year + "-" + month;
                        // Each status is counted separately over the same month filter, giving
                        // five counts per month.
                        item.DaPhatHanh = query.Count(e => e.Status == 2);
                        item.DieuChinh = query.Count(e => e.Status == 3);
                        item.DaXoa = query.Count(e => e.Status == 5);
                        item.ThayThe = query.Count(e => e.Status == 6);
                        item.HuyTB03 = query.Count(e => e.Status == 7);
                        result.Add(item);
                    }
                    startMon = 1;
                }
            }

            return result;
        }
        #endregion
        //lay thong tin khach hang
        public List<ReportInfoCusModel> GetReportInfoCus(DateTime? fd, DateTime? td)
        {
            // Returns one row per contract created within the optional inclusive range, carrying
            // that contract's customer details. A customer with several such contracts appears
            // once per contract. Contracts whose customer is not found are dropped by the inner
            // join.
            var result = new List<ReportInfoCusModel>();

            var customer = customerDAL.GetAll();
            var contract = ContractDAL.GetAll();
            if (fd != null)
            {
                contract = contract.Where(e => e.CreateDate >= fd);
            }
            if (td != null)
            {
                contract = contract.Where(e => e.CreateDate <= td);
            }
            // The filtered contracts' customer ids limit which customers are loaded; both lists
            // are then joined in memory on the customer id.
            var customerIds = contract.Select(e => e.CustomerId).ToArray();
            customer = customer.Where(e => customerIds.Contains(e.Id));
            var listcus = customer.ToList();
            result = contract.ToList().Join(listcus,
                    c => c.CustomerId,
                    cu => cu.Id,
                    (c, cu) => new ReportInfoCusModel()
                    {
                        Taxcode = cu.Taxcode,
                        Address = cu.Address,
                        ContactEmail = cu.ContactEmail,
                        Name = cu.Name,
                        PhoneNumber = cu.PhoneNumber,
                        IssuerDate=c.CreateDate.Value,
                    }).ToList();
            return result;
        }

    }
}
