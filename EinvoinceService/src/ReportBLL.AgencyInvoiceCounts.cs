/*
 * Counts invoices per customer of one agency, optionally limited to a date range, by joining
 * filtered invoices to that agency's customers and counting each customer's matching invoices.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        public List<ReportCountInvoiceModel> GetcountIvoiceReportByAgency(DateTime? FromDate, DateTime? Todate, long AgencyId)
        {
            var invoices = invoiceDAL.GetAll();
            // A null bound leaves that side open; both bounds are inclusive, so an invoice dated
            // exactly FromDate or Todate is counted.
            if (FromDate != null)
            {
                invoices = invoices.Where(e => e.DateofInvoice >= FromDate);
            }
            if (Todate != null)
            {
                invoices = invoices.Where(e => e.DateofInvoice <= Todate);
            }

            var customers = customerDAL.GetAll().Where(e => e.AgencyId == AgencyId);

            // The inner join drops agency customers with no invoices in range, and each
            // per-customer count reuses the date-filtered invoices.
            return invoices.Join(customers,
                invoice => invoice.CustomerID,
                customer => customer.Id,
                (invoice, customer) => customer).Distinct().Select(customer => new ReportCountInvoiceModel()
                {
                    countInvoice = invoices.Where(e => e.CustomerID == customer.Id).Count(),
                    Name = customer.Name,
                    Taxcode = customer.Taxcode
                })
            .ToList();
        }

    }
}
