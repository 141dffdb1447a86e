/*
 * Lists one customer's invoices dated within an inclusive range and with Status 1, optionally
 * narrowed by template code, symbol and branch, returning only template code, symbol and number.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        #region GetNotSignBC26Invoice2

        public List<InvoiceModel> GetNotSignBC26Invoice2(Int64 CustomerId, DateTime FromDate, DateTime ToDate, string TemptCode="", string Symbol="", int brandId=0)
        {
            // Both date bounds are inclusive, so a ToDate at midnight leaves out later invoices
            // from that day.
            var result = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && e.DateofInvoice >= FromDate && e.DateofInvoice <= ToDate && e.Status == 1);
            // Null, empty or "0" means no template filter.
            if (!string.IsNullOrEmpty(TemptCode) && TemptCode != "0")
            {
                result = result.Where(e => e.TemptCode == TemptCode);
            }
            if (!string.IsNullOrEmpty(Symbol) && Symbol != "0")
            {
                result = result.Where(e => e.Symbol == Symbol);
            }
            // Zero or negative brandId skips the branch filter.
            if (brandId > 0)
            {
                result = result.Where(e => e.BranchId == brandId);
            }
            // The filters chain onto one query, which runs only at ToList.
            return result.Select(e => new InvoiceModel()
                {
                    TemptCode = e.TemptCode,
                    Symbol = e.Symbol,
                    InvoiceNumber = e.InvoiceNumber
                }).ToList();
        }

        #endregion 
    }
}
