/*
 * Marks which invoices a customer's declaration records already list, by gathering the invoice ids
 * stored as comma-separated text on the records' product rows and flagging matching invoices in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.IO;
using Einvoince.Domain;
using Einvoince.DAL;
using Library;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.Service
{
    public partial class DeclarationBLL : BLLBase
    {
        public void ReadAndSetStatusSummaryTable(List<InvoiceListModel> invoices, int customerId = 0)
        {

            var declaration400 = _declaration400DAL.GetAll().Where(e => e.CustomerID == customerId);
            // With no declarations for the customer, the invoices keep whatever flag they already
            // had.
            if (declaration400.Any())
            {
                var invoiceIdLists = _declaration400ProductDAL.GetAll().Where(e => declaration400.Any(declare => declare.ID == e.Declaration400Id) && !string.IsNullOrEmpty(e.InvoiceId)).Select(e => e.InvoiceId).Distinct().ToArray();

                List<long> ids = new List<long>();

                foreach (var item in invoiceIdLists)
                {
                    // An entry such as "12,15" yields ids 12 and 15; each piece must parse as a
                    // long or long.Parse throws.
                    var arrId = item.Split(',').Select(long.Parse).Distinct().ToList();
                    ids.AddRange(arrId);
                }

                ids.Distinct().ToList();

                foreach (var item in invoices)
                {
                    // Membership is a linear search of the list for each invoice.
                    if (ids.Contains(item.Id))
                    {
                        item.IsCreatedSummaryTable = true;
                    }
                    else
                    {
                        item.IsCreatedSummaryTable = false;
                    }
                }
            }

        }

        #region Helper
        /// <summary>
        /// Reports UTF-8 rather than StringWriter's default UTF-16, so a writer that reads Encoding
        /// declares UTF-8.
        /// </summary>
        public class UTF8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }
        #endregion
    }
}
