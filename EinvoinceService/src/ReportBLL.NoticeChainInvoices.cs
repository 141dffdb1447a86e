/*
 * Gathers invoices signed on or after a date for one customer's notice, then follows the notice's
 * change link recursively and appends invoices from each linked notice. Each invoice becomes a
 * small model carrying its number, status and change or adjustment flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Data;
using System.Data.SqlClient;
using Einvoince.DAL;
using Library;
using Einvoince.Domain;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {

        private List<InvoiceModel> GetBc26(int customerId, DateTime fromDate, int noticeId)
        {

            // The notice is matched by both id and customer.
            var notice = noticeissuedDAL.GetAll().Where(e => e.Id == noticeId && e.CustomerId == customerId).Select(e => new
            {
                e.Id,
                e.FromNumber,
                e.ToNumber,
                e.Number,
                e.NumberDelete,
                e.IvoiceTemptId,
                e.Symbol,
                e.NoticeissuedChangeId
            }).FirstOrDefault();


            var results = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId && e.NoticeissuedId == notice.Id && fromDate <= e.DateofSign).Select(e => new InvoiceModel
            {
                InvoiceNumber = e.InvoiceNumber,
                NoticeissuedId = e.NoticeissuedId,
                Status = e.Status,
                IsChange = e.IsChange,
                IsAdjusted = e.IsAdjusted,
                DateofInvoice = e.DateofInvoice
            }).ToList();

            // A null change id compares as false here, so the chain stops at the first notice
            // without a positive link.
            if (notice.NoticeissuedChangeId > 0)
            {
                var results2 = GetBc26(customerId, fromDate, notice.NoticeissuedChangeId ?? 0);
                if (results2.Count > 0)
                {
                    // Linked-notice invoices come after the current notice's, so results run from
                    // newest notice to oldest.
                    results.AddRange(results2);
                }
            }

            return results;
        }
    }
}
