/*
 * Builds two report lists and reads a replication timestamp, using the DAL fields available to
 * ReportBLL. InfusedInvoice runs three queries: the customers of one agency, then their invoice
 * templates, then the notices issued for those templates. It joins the results in memory into one
 * numbered row per customer. RptInvoice filters one customer's invoices in the database, then
 * fills in payment-term names, creator user names, a refreshed signing status and text labels in
 * memory, before filtering by signing status and sorting. GetLastSyn runs a raw SQL query through
 * the shared database context.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

using Einvoince.DAL;
using Einvoince.Domain;
using System.Data;
using System.Data.Entity;

#endregion

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        /// <summary>
        /// Returns one row per customer of the given agency, filled with the first matching
        /// template code and the first matching notice's symbol and number range. Customers with no
        /// template or notice keep those fields unset.
        /// </summary>
        public List<InvoiceInfusedModel> InfusedInvoice(int agencyid)
        {
            // Each row's Id holds the customer Id, and the join loop below matches templates on
            // it.
            var model = customerDAL.GetAll().Where(e => e.AgencyId == agencyid)
                .Select(e => new InvoiceInfusedModel() { 
                    Id = e.Id,
                    TenCty = e.Name,
                    MaSoThue = e.Taxcode,
                    DiaChi = e.Address
                })
                .ToList();
            // The ids feed a Contains filter, so the template query fetches only this agency's
            // templates instead of the whole table.
            var customerIds = model.Select(e=>e.Id).Distinct().ToArray();
            // A null CustomerID is compared as 0, so such templates are fetched only if a customer
            // with Id 0 is in the list.
            var temptCode = invoiceTemptDAL.GetAll().Where(e=>customerIds.Contains(e.CustomerID??0)).Select(e=> new
                {
                    e.Id,
                    e.TemptCode,
                    e.CustomerID
                })
                .ToList();
            // Template ids restrict the notice query in the same way the customer ids restricted
            // the template query.
            var temptCodeIds = temptCode.Select(e=>e.Id).Distinct().ToArray();
            var notice = noticeissuedDAL.GetAll().Where(e => temptCodeIds.Contains(e.IvoiceTemptId)).Select(e => new
            {
                e.Symbol,
                e.FromNumber,
                e.ToNumber,
                e.Number,
                e.IvoiceTemptId
            })
                .ToList();
            // Row numbers start at 1 and follow the order in which the customer query returned the
            // rows.
            int stt = 1;
            foreach (var data in model)
            {
                // A null entry is skipped without using up a row number.
                if (data == null)
                    continue;
                data.STT = stt++;
                // When a customer has several templates, only the first one in the fetched list is
                // used, and the others never reach the report.
                var temp = temptCode.FirstOrDefault(e => e.CustomerID == data.Id);
                if (temp != null)
                {
                    data.KiHieuMauHD = temp.TemptCode;
                    // Likewise only the first notice for that template supplies the symbol, from
                    // and to numbers and count.
                    var n = notice.FirstOrDefault(e => e.IvoiceTemptId == temp.Id);
                    if (n != null)
                    {
                        data.KiHieuHD = n.Symbol;
                        data.TuSo = n.FromNumber;
                        data.ToiSo = n.ToNumber;
                        data.SoLuong = n.Number;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// All given filters are combined with AND. An empty TemptCode or Symbol, a null date, or a
        /// branchId of 0 or less leaves that filter out. The status filter is applied later in
        /// memory, after StatusHD has been refreshed.
        /// </summary>
        public List<RptInvoiceModel> RptInvoice(string TemptCode, String Symbol, int status, DateTime? FDate, DateTime? TDate, int customerid, int branchId = 0)
        {
            var iQueryable = invoiceDAL.GetAll().Where(e => e.CustomerID == customerid);
            if (!String.IsNullOrEmpty(TemptCode))
                iQueryable = iQueryable.Where(e => e.TemptCode == TemptCode);
            if (!String.IsNullOrEmpty(Symbol))
                iQueryable = iQueryable.Where(e => e.Symbol == Symbol);
            // The bounds compare full DateTime values and are inclusive, so a TDate at midnight
            // leaves out invoices later that same day.
            if (FDate != null)
                iQueryable = iQueryable.Where(e => e.DateofInvoice >= FDate);
            if (TDate != null)
                iQueryable = iQueryable.Where(e => e.DateofInvoice <= TDate);
            if (branchId > 0)
                iQueryable = iQueryable.Where(e => e.BranchId == branchId);
            // ToList runs the query here, and everything after this point works on the
            // materialized list in memory.
            var model = iQueryable.Select(e => new RptInvoiceModel
            {
                InvoiceNumber = e.InvoiceNumber.ToString(),
                DateofInvoice = e.DateofInvoice,
                CompanyTaxcode = e.CompanyTaxcode,
                Status = e.Status,
                TotalMoneyNoTax = e.TotalMoneyNoTax,
                MoneyTax = e.MoneyTax,
                TotalMoney = e.TotalMoney,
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
                TotalAmount = e.TotalAmount,
                NoticeissuedId = e.NoticeissuedId,
                CreateBy = e.CreateBy,
                IsAdjusted = e.IsAdjusted,
                IsChange = e.IsChange,
                Id = e.Id,
                IvoiceAdjustedId = e.IvoiceAdjustedId,
                TemptCode = e.TemptCode,
                Symbol = e.Symbol,
                StatusHD = e.StatusHD,
                CreateByName = e.CreateByName,
                DateofSign = e.DateofSign,
                IvoiceCode = e.IvoiceCode
            }).ToList();
            if (model != null)
            {

                // Each distinct payment-term code is looked up once, so the per-invoice loop below
                // only searches the small in-memory list.
                var paymentTemCodes = model.Select(data => data.PaymentTerm).Distinct().ToList();
                var payments = paymentTermsDAL.GetAll().Where(data => paymentTemCodes.Contains(data.PaymentTermCode))
                    .Select(data => new
                                        {
                                            data.PaymentTermName,
                                            data.PaymentTermCode,
                                        })
                    .ToList();
                // Creator ids are collected the same way, so user names come from a single query.
                var userids = model.Select(e=>e.CreateBy).Distinct().ToArray();
                var users = userDAL.GetAll().Where(data => userids.Contains(data.Id)).Select(data => new
                {
                    data.Id,
                    data.UserName
                }).ToList();
                
                // Select here changes each invoice in place and returns the same object, so the
                // list holds the same instances with updated fields.
                model = model.Select(invoice =>
                                         {
                                             var p = payments.FirstOrDefault(e => e.PaymentTermCode == invoice.PaymentTerm);
                                             if (p != null)
                                             {
                                                 // The code is replaced by its name. When no term
                                                 // matches, PaymentTerm keeps the raw code.
                                                 invoice.PaymentTerm = p.PaymentTermName;
                                             }
                                             var u = users.FirstOrDefault(e => e.Id == invoice.CreateBy);
                                             if (u != null)
                                             {
                                                 invoice.UserName = u.UserName;
                                             }
                                             // Only invoices with a positive StatusHD call
                                             // InvoiceBLL.GetInvoiceMessage, which is one call per
                                             // such invoice. If it returns null, the stored value
                                             // is kept.
                                             if (invoice.StatusHD > 0)
                                             {
                                                 InvoiceMessageModel obj = new InvoiceBLL("").GetInvoiceMessage(invoice.Id);
                                                 invoice.StatusHD = obj != null ? obj.StatusHD : invoice.StatusHD;
                                             }
                                             //1 Chưa ký, 2 Mới, 3 Điều chỉnh, 4 Chuyển đổi, 5 Hủy, 6 Thay thế, 7 Hủy (TB03), 8 Bị điều chỉnh, 9 Bị thay thế, 10: Giải trình, 11: Sai sót do tổng hợp
                                             if (invoice.Status == 1)
                                             {
                                                 invoice.TinhTrang = "Chưa ký";
                                             }
                                             else
                                             if (invoice.Status == 2)
                                             {
                                                 invoice.TinhTrang = "Mới";
                                             }
                                             else
                                             if (invoice.Status == 3)
                                             {
                                                 invoice.TinhTrang = "Điều chỉnh";
                                             }
                                             else
                                             if (invoice.Status == 4)
                                             {
                                                 invoice.TinhTrang = "Chuyển đổi";
                                             }
                                             else
                                             if (invoice.Status == 5)
                                             {
                                                 invoice.TinhTrang = "Huỷ";
                                             }
                                             else
                                             if (invoice.Status == 6)
                                             {
                                                 invoice.TinhTrang = "Thay thế";
                                             }
                                             else
                                             if (invoice.Status == 7)
                                             {
                                                 invoice.TinhTrang = "Huỷ (TB03)";
                                             }
                                             else
                                             if (invoice.Status == 8)
                                             {
                                                 invoice.TinhTrang = "Bị điều chỉnh";
                                             }
                                             else
                                             if (invoice.Status == 9)
                                             {
                                                 invoice.TinhTrang = "Bị thay thế";
                                             }
                                             else
                                             if (invoice.Status == 10)
                                             {
                                                 invoice.TinhTrang = "Giải trình";
                                             }
                                             else
                                             if (invoice.Status == 11)
                                             {
                                                 invoice.TinhTrang = "Sai sót do tổng hợp";
                                             }
                                             else
                                             {
                                                 invoice.TinhTrang = string.Empty;
                                             }

                                             // The label is taken from StatusHD after the refresh
                                             // above, so it matches the value the status filter
                                             // below will test.
                                             if (invoice.StatusHD == 0)
                                             {
                                                 invoice.strStatusHD = "Chưa ký";
                                             }
                                             else if (invoice.StatusHD == 1)
                                             {
                                                 invoice.strStatusHD = "Đã ký";
                                             }
                                             else if (invoice.StatusHD == 2)
                                             {
                                                 invoice.strStatusHD = "Đã gửi";
                                             }
                                             else if (invoice.StatusHD == 3)
                                             {
                                                 invoice.strStatusHD = "Hợp lệ";
                                             }
                                             else if (invoice.StatusHD == 4)
                                             {
                                                 invoice.strStatusHD = "Không hợp lệ";
                                             }
                                             else
                                             {
                                                 invoice.strStatusHD = string.Empty;
                                             }
                                             return invoice;
                                         }).ToList();
                // A negative status returns every signing status. For example, status 3 keeps only
                // invoices whose refreshed StatusHD is 3, whatever their stored value was.
                if (status >= 0)
                    model = model.Where(data => data.StatusHD == status).ToList();
                // Rows whose Symbol begins with "6" are dropped. The rest are sorted by the
                // calendar day of DateofInvoice, ignoring time. Within a day they are ordered by
                // CGlobal.ToInt of the invoice number text rather than by the text itself.
                return
                    model.Where(data => data.Symbol.Substring(0, 1) != "6").OrderBy(
                        data => data.DateofInvoice.Value.Date).ThenBy(data => CGlobal.ToInt(data.InvoiceNumber)).ToList();
            }

            return null;
        }

        /// <summary>
        /// Reads the time column of the SQL Server replication subscription table. With no rows,
        /// FirstOrDefault returns default(DateTime). With several rows, the first one the server
        /// returns is used, and no order is given.
        /// </summary>
        public DateTime GetLastSyn()
        {
            
            // The cast works only when DatabaseFactory.Get() returns a DbContext. Any other type
            // throws InvalidCastException.
            return ((DbContext)DatabaseFactory.Get()).Database.SqlQuery<DateTime>("SELECT [time] FROM [dbo].[MSreplication_subscriptions]").FirstOrDefault();
        }
    }
}
