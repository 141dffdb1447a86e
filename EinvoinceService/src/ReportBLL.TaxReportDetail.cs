/*
 * Builds tax report data from invoices. One method fetches and adjusts the item lines of a given
 * list of invoice headers. The other finds customer tax codes for an area and period. For large ID
 * lists, both take the SQL text of an Entity Framework projection, append an IN list of at most
 * 500 IDs and run it as raw SQL. Item lines are joined back to their headers, sorted, then
 * corrected in place: missing tax amounts are filled in and discount lines are folded into a
 * neighbouring line of the same invoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.Domain;
using Einvoince.DAL;
using System.Data.Entity;
using Library;
namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
         #region DAL AND BUS
        #endregion

        /// <summary>
        /// Lấy ra chi List mặt hàng được đưa ra Tờ khai thuế
        /// </summary>
        /// <param name="listInvoice">List Invoice</param>
        /// <returns>List Detail of Invoice</returns>
        public List<ReportTaxDetail> ReportTaxDetail(List<ReportTaxMaster> listInvoice)
        {
            // Tax holds a percentage, so amounts divide by this value: a TotalMoney of 200 at Tax
            // 10 gives 200 * 10 / 100 = 20.
            int million = 100;
            List<ReportTaxDetail> listResult = new List<ReportTaxDetail>();
            List<long> listInvoiceId = listInvoice.Select(e => e.Id).ToList<long>();
            //Mỗi lần hàm query mặt hàng, tối đa dữ liệu trả về max lớn hơn 1000 rows, đùng query này, lỗi không chạy đuợc
            //Phải phân ra từng lần load, ở đây lmaf 500 rows/lần
            int totalTime = listInvoiceId.Count / 500;
            // Rounds the batch count up: 1201 IDs give 2 full batches plus 1, so 3 passes starting
            // at 0, 500 and 1000.
            if (listInvoiceId.Count % 500 > 0)
            {
                totalTime++;
            }
            for (int iCounter = 0; iCounter < totalTime; iCounter++)
            {
                int start = iCounter * 500;
                int length = 500;
                // Sorting before Skip/Take gives every pass the same order, so batches neither
                // overlap nor skip IDs; the last batch may hold fewer than 500.
                long[] listIdInvoiceTimeInPage = listInvoiceId.OrderBy(e => e).Skip(start).Take(length).ToArray<long>();
                string ListIdInvoice = string.Join(",", listIdInvoiceTimeInPage);
                // ToString on the Entity Framework projection yields its SQL text; the IN filter
                // for this batch is appended and the text is run directly, with rows mapped onto
                // ReportTaxDetail.
                string sqlstring = invoiceDetailDAL.GetAll().Select(e => new ReportTaxDetail
                {
                    IvoiceId = e.IvoiceId,
                    ProductName = e.ProductName,
                    Unit = e.Unit,
                    Price = e.Price,
                    Number = e.Number,
                    Tax = e.Tax,
                    MoneyTax = e.AmountTax,
                    TotalMoney = e.TotalMoney,
                    TotalMoneyAfterTax = e.TotalMoneyAfterTax,
                    Discount = e.Discount
                }).ToString();
                sqlstring += " where ivoiceId in (" + ListIdInvoice + ")";
                List<ReportTaxDetail> ListDetailInvoice = DatabaseFactory.Get().Database.SqlQuery<ReportTaxDetail>(sqlstring).ToList();
                listResult.AddRange(ListDetailInvoice);
            }

            // Inner join on invoice ID: Id is cast to long? to match the nullable IvoiceId, so a
            // line whose ID is null or not in listInvoice is dropped. A line tax of 0 takes the
            // invoice's tax, and the discount pass below compares each line only with its
            // neighbours in this sorted order.
            List<ReportTaxDetail> result = listResult.Join(listInvoice,
                        detail => detail.IvoiceId, invoice => (long?)invoice.Id,
                        (detail, invoice) => new ReportTaxDetail
                        {
                            IvoiceId = detail.IvoiceId,
                            ProductName = detail.ProductName,
                            Unit = detail.Unit,
                            Price = detail.Price,
                            Number = detail.Number,
                            Tax = detail.Tax == 0 ? invoice.Tax : detail.Tax,
                            MoneyTax = detail.MoneyTax,
                            TotalMoney = detail.TotalMoney,
                            TotalMoneyAfterTax = detail.TotalMoneyAfterTax,
                            Discount = detail.Discount,
                            TemptCode = invoice.TemptCode,
                            Symbol = invoice.Symbol,
                            InvoiceNumber = invoice.InvoiceNumber,
                        }
                     ).OrderBy(e => e.TemptCode).ThenBy(e => e.Symbol).ThenBy(e => e.InvoiceNumber).ToList();
            for (int i = 0; i < result.Count(); i++)
            {
                // A tax of -1 is reported as 0 before any amount is derived from it.
                if (result[i].Tax == -1)
                {
                    result[i].Tax = 0;
                }
                // Missing amounts are derived from TotalMoney: 200 at Tax 10 gives MoneyTax 20 and
                // TotalMoneyAfterTax 220.
                if (result[i].MoneyTax == null)
                {
                    result[i].MoneyTax = result[i].TotalMoney * result[i].Tax / million;
                }
                if (result[i].TotalMoneyAfterTax == null)
                {
                    result[i].TotalMoneyAfterTax = result[i].TotalMoney + (result[i].TotalMoney * result[i].Tax / million);
                }
                // A discount line following a line of the same invoice moves its amount into
                // DiscountMoney, zeroes its own figures and subtracts it from the previous line,
                // whose tax is recomputed: 1000 at Tax 10 less a 100 discount becomes 900, tax 90,
                // total 990. That previous line was already processed, so its -1 tax is already 0.
                if (result[i].Discount == true && i > 0 && result[i].IvoiceId == result[i - 1].IvoiceId)
                {
                    result[i].DiscountMoney = result[i].TotalMoney;
                    result[i].TotalMoneyAfterTax = 0;
                    result[i].Tax = 0;
                    result[i].MoneyTax = 0;
                    result[i].TotalMoney = 0;
                    result[i - 1].TotalMoney = result[i - 1].TotalMoney - result[i].DiscountMoney;
                    result[i - 1].MoneyTax = result[i - 1].TotalMoney * result[i - 1].Tax / million;
                    result[i - 1].TotalMoneyAfterTax = result[i - 1].TotalMoney + result[i - 1].MoneyTax;
                    continue;
                }
                // Otherwise the discount is folded the same way into the following line of the
                // same invoice; that line is not processed yet, so its -1 tax is cleared here
                // before the recompute.
                if (result[i].Discount == true && i > 0 && i + 1 < result.Count() && result[i].IvoiceId == result[i + 1].IvoiceId)
                {
                    result[i].DiscountMoney = result[i].TotalMoney;
                    result[i].TotalMoneyAfterTax = 0;
                    result[i].Tax = 0;
                    result[i].MoneyTax = 0;
                    result[i].TotalMoney = 0;
                    if (result[i + 1].Tax == -1)
                    {
                        result[i + 1].Tax = 0;
                    }
                    result[i + 1].TotalMoney = result[i + 1].TotalMoney - result[i].DiscountMoney;
                    result[i + 1].MoneyTax = result[i + 1].TotalMoney * result[i + 1].Tax / million;
                    result[i + 1].TotalMoneyAfterTax = result[i + 1].TotalMoney + result[i + 1].MoneyTax;
                }
            }

            // Folded discount lines stay in the list with zero amounts and DiscountMoney set.
            return result;
        }

         /// <summary>
         /// Returns the tax codes of customers in an area who have an invoice with any tracked date
         /// inside the period. Past 1000 distinct customer IDs the customers are queried 500 at a
         /// time.
         /// </summary>
         public List<string> GetListTaxCodeForTaxReport(DateTime fd, DateTime td, String AreaCode, bool isKeepInvoice=false)
        {
           List< string> ListTaxCodeisNotcustomer = new List<string>() ;
            // Collects each distinct customer with an invoice having any of six dates within
            // fd..td, both ends inclusive.
            int[] customerIDs = invoiceDAL.GetAll().Where(e =>
                e.DateofInvoice >= fd && e.DateofInvoice <= td ||
                e.ModifiedDate >= fd && e.ModifiedDate <= td ||
                e.AdjustedDate >= fd && e.AdjustedDate <= td ||
                e.ChangeDate >= fd && e.ChangeDate <= td ||
                e.CancleDate >= fd && e.CancleDate <= td ||
                e.ConvertDate >= fd && e.ConvertDate <= td)
               .Select(e => e.CustomerID).Distinct().ToArray(); ;
            // In the batched branch only the SQL text of this projection is used; it is never
            // enumerated itself.
            IQueryable<string> sqlstringLocal = customerDAL.GetAll().Select(e => e.Taxcode);
            ;
            // Up to 1000 IDs go through one LINQ query; beyond that they are sorted and sent 500
            // per raw SQL query, so 1200 IDs make 3 queries.
            if (customerIDs.Count() > 1000)
            { 
                //Mỗi lần hàm query mặt hàng, tối đa dữ liệu trả về max lớn hơn 1000 rows, đùng query này, lỗi không chạy đuợc
                int totalTime= customerIDs.Count() / 500;
                if (customerIDs.Count() % 500 > 0)
                {
                    totalTime++;
                }
                for (int iCounter = 0; iCounter < totalTime; iCounter++)
                {
                    int start = iCounter * 500;
                    int length =500;
                    int[] customerComponent = customerIDs.OrderBy(e => e).Skip(start).Take(length).ToArray()
                         ;
                    string ListCustomerId= string.Join(",",customerComponent);
                    string sqlstring = sqlstringLocal.ToString();
                    sqlstring += " where id in (" + ListCustomerId + ")";
                    // The area code is passed as parameter @p0, with null sent as an empty string,
                    // matching the LINQ branch.
                    sqlstring += " and ProvinceId = @p0 ";
                    // Customers with status 2 or 3 are excluded in both branches.
                    sqlstring += " and status <> 2 and status <> 3 ";
                    if (isKeepInvoice)
                    {
                        // Spaces are trimmed from the flag before comparing it to '1'; without
                        // isKeepInvoice this filter is omitted.
                        sqlstring += " and RTRIM(LTRIM(IsKeepInvocie)) = '1' ";
                    }
                    var ListTaxcodeComponent = DatabaseFactory.Get().Database.SqlQuery<string>(sqlstring, AreaCode ?? string.Empty).ToList();
                    ListTaxCodeisNotcustomer.AddRange(ListTaxcodeComponent);
                }

            }
            else
            {
                // Same filters as the batched text; when isKeepInvoice is false the last condition
                // is always true, so the flag is ignored.
                ListTaxCodeisNotcustomer = customerDAL.GetAll().Where(e => customerIDs.Contains(e.Id) && e.ProvinceId == (AreaCode ?? string.Empty)
                    && e.Status != 2 && e.Status != 3 && (!isKeepInvoice || e.IsKeepInvocie == 1)).Select(e => e.Taxcode).ToList();
            }

            // Tax codes are not de-duplicated: customers sharing a code each contribute one entry.
            return ListTaxCodeisNotcustomer;
        }


    }
}
