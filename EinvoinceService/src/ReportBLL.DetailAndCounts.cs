/*
 * Builds two invoice reports from data-access queries. The detail report narrows one customer's
 * invoices by optional filters and projects them into report rows. It then refreshes each row's
 * signing status from its invoice message, filters by that status and joins the product names from
 * the invoice detail rows. It finishes by adding a status label, dropping rows whose symbol starts
 * with "6" and sorting. The count report groups the non-status-1 invoices in a date range by
 * customer and returns each customer's invoice count with its name and tax code.
 */
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {

        /// <summary>
        /// Filters are composed onto one query before the single ToList, so each empty or null
        /// argument simply leaves that filter out. A BranchId of 0 or less means all branches, and
        /// a negative Status means all statuses.
        /// </summary>
        public List<ReportInvoice2Model> GetReportDetail3(string TemptCode, string symbol, int Status, DateTime? FromDate, DateTime? Todate, int CustomerId, int BranchId = 0)
        {
            var query = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId);
            if (!string.IsNullOrEmpty(symbol))
            {
                query = query.Where(e => e.Symbol == symbol);
            }
            if (!string.IsNullOrEmpty(TemptCode))
            {
                query = query.Where(e => e.TemptCode == TemptCode);
            }
            if (FromDate.HasValue)
            {
                // Both date bounds are inclusive and compare the full DateTime value.
                query = query.Where(e => e.DateofInvoice >= FromDate);
            }

            if (Todate.HasValue)
            {
                query = query.Where(e => e.DateofInvoice <= Todate);
            }
            if (BranchId > 0)
            {
                query = query.Where(e => e.BranchId == BranchId);
            }
            // A null InvoiceType projects as 1 into Type but as 0 into InvoiceType.
            var invoices = query.Select(invoice => new ReportInvoice2Model
            {
                Id = invoice.Id,
                TemptCode = invoice.TemptCode,
                Symbol = invoice.Symbol,
                InvoiceNumber = invoice.InvoiceNumber,
                DateofInvoice = invoice.DateofInvoice,
                CompanyTaxcode = invoice.CompanyTaxcode,
                Status = invoice.Status,
                UserName = invoice.CreateByName,
                TotalMoneyNoTax = invoice.TotalMoneyNoTax,
                MoneyTax = invoice.MoneyTax,
                TotalMoney = invoice.TotalMoney,
                CompanyName = invoice.CompanyName,
                CompanyAdd = invoice.CompanyAdd,
                PaymentTerm = invoice.PaymentTerm,
                OtherCharges = invoice.OtherCharges,
                OtherTax = invoice.OtherTax,
                Tax = invoice.Tax,
                ContractName = invoice.ContractName,
                ContentInvoiceDelete = invoice.ContentInvoiceDelete,
                Type = invoice.InvoiceType ?? 1,
                ServiceCharge = invoice.ServiceCharge,
                ServiceTax = invoice.ServiceTax,
                ServiceAmountTax = invoice.ServiceAmountTax,
                TotalServiceAmount = invoice.TotalServiceAmount,
                TotalAmount = invoice.TotalAmount,
                InvoiceType = invoice.InvoiceType ?? 0,
                InvoiceTypeType = invoice.InvoiceTypeType ?? 0,
                StatusHD = invoice.StatusHD,
                CreateByName = invoice.CreateByName
            }).ToList();

            if (invoices != null)
            {
                invoices = invoices.Select(invoice =>
                {
                    // Only rows with a positive StatusHD trigger a message lookup, one call per
                    // row. If no message is found, the stored value is kept.
                    if (invoice.StatusHD > 0)
                    {
                        InvoiceMessageModel ims = new InvoiceBLL("").GetInvoiceMessage(invoice.Id);
                        invoice.StatusHD = ims != null ? ims.StatusHD : invoice.StatusHD;
                    }
                    return invoice;
                }).ToList();

                long[] arrInvoiceId = invoices.Select(e => e.Id).ToArray();
                // Detail rows are fetched for every projected invoice before the Status filter
                // runs, so some of the fetched rows may belong to invoices that are dropped later.
                var returnInvoiceDetail = invoiceDetailDAL.GetAll().Where(e => arrInvoiceId.Contains(e.IvoiceId));
                var lstInvoice = invoices.ToList();
                var listInvoiceDetail = mapper.Map<List<tblIvoiceDetail>, List<InvoiceDetailModel>>(returnInvoiceDetail.ToList());
                // The Status argument is matched against StatusHD, and it runs after the refresh
                // above, so it sees the refreshed value.
                if (Status >= 0)
                {
                    invoices = invoices.Where(
                        data => data.StatusHD == Status).ToList();
                }

                return invoices.Select(invoice =>
                {
                    // Product names are taken in the order the detail rows were fetched. For
                    // example, rows "A" and "B" give "A, B", and an invoice with no details gets
                    // an empty string.
                    string[] products = listInvoiceDetail.Where(
                        invoiceDetail => invoiceDetail.IvoiceId == invoice.Id)
                        .Select(
                        invoiceDetail => invoiceDetail.ProductName).ToArray();

                    if (products != null)
                    {
                        invoice.stringProduct = string.Join(", ", products);
                    }

                    
                    // Codes 0 to 4 map to fixed display labels, and any other code gets an empty
                    // label.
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

                    // The symbol check runs after labelling. Sorting uses only the calendar date,
                    // so invoices on the same day are ordered by InvoiceNumber.
                    return invoice;
                }).Where(data => data.Symbol.Substring(0, 1) != "6")
                .OrderBy(e => e.DateofInvoice.Date).ThenBy(e => e.InvoiceNumber).ToList();
            }
            return null;
        }

        public List<ReportCountInvoiceModel> GetCountInvoiceReport(DateTime? FromDate, DateTime? Todate)
        {
            // Invoices with Status 1 are left out of every count.
            var invoices = invoiceDAL.GetAll().Where(e => e.Status != 1);
            if(FromDate.HasValue)
            {
                invoices = invoices.Where(e => e.DateofInvoice >= FromDate);
            }
            if(Todate.HasValue)
            {
                invoices = invoices.Where(e => e.DateofInvoice <= Todate);
            }

            var customers = customerDAL.GetAll();

            // The inner join drops customers that have no matching invoices, so every returned row
            // has a count of at least one.
            var result = (from invoice in invoices
                         join customer in customers on invoice.CustomerID equals customer.Id                          
                         select new
                         {
                             // Each count re-queries the same filtered invoice set by customer id,
                             // so it equals the number of rows in that customer's group.
                             invoice,
                             customer
                         }).GroupBy(e=>new {customer = e.customer}).Select(
                         Gcustomer=> new ReportCountInvoiceModel()
                         {
                             countInvoice = invoices.Where(e=>e.CustomerID == Gcustomer.Key.customer.Id).Count(),
                             Name=Gcustomer.Key.customer.Name,
                             Taxcode=Gcustomer.Key.customer.Taxcode
                         }
                         ).ToList();
           
            return result;
        }


    }
}
