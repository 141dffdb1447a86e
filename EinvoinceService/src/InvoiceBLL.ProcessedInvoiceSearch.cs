/*
 * Builds one list of processed invoices for a customer, covering adjustments, replacements and
 * old-circular processing records. Template and notice ids are loaded first and used to narrow the
 * adjustment and replacement queries. Those two sets are projected into a shared model and joined
 * in memory with notice, template and invoice data, which drops unmatched rows. Old-circular
 * records skip those joins and are appended afterwards. Every row then gets a status label, and
 * the list is sorted by creation date, newest first.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;


namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Defaults are not neutral: Status 0 and Type 0 both filter, so pass -1 to skip them.
        /// getAll chooses the sources: 0 means both, 1 means adjustments plus old-circular Type 0,
        /// 2 means replacements plus old-circular Type 4.
        /// </summary>
        public List<ProcessInvoiceModel> GetListProcessInvoices(int? CustomerId, int Status = 0, int Type = 0, string TemptCode = "", string Symbol = "", int invoiceNo = 0, DateTime? fd = null, DateTime? td = null, int branchId = 0, int getAll = 0)
        {
            var invoiceTempts = invoiceTemptDAL.GetAll().Where(e => e.CustomerID == CustomerId);
            var notices = noticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerId);
            // Templates and notices are narrowed only when both code and symbol are given; with
            // just one, every template and notice of the customer stays in scope.
            if (!String.IsNullOrEmpty(TemptCode) && !String.IsNullOrEmpty(Symbol))
            {
                invoiceTempts = invoiceTempts.Where(e => e.TemptCode == TemptCode);
                notices = notices.Where(e => e.Symbol == Symbol);
                if (branchId > 0)
                {
                    invoiceTempts = invoiceTempts.Where(e => e.BranchId == branchId);
                    notices = notices.Where(e => e.BranchId == branchId);
                }
            }
            var tmpTempts = invoiceTempts.Select(e => new { e.Id, e.TemptCode }).ToList();
            int[] temptIds = tmpTempts.Select(e => e.Id).Distinct().ToArray();
            // Keeps only notices whose template survived the filter above, so noticeIds reflects
            // the code, symbol and branch narrowing.
            var noticeList = notices.Where(e => temptIds.Contains(e.IvoiceTemptId)).Select(e => new { e.Id, e.Symbol, e.IvoiceTemptId }).ToList();
            int[] noticeIds = noticeList.Select(e => e.Id).Distinct().ToArray();

            // The original or the adjusted side may match the notice ids.
            var adjustedInvoices = adjustedInvoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && noticeIds.Contains(e.NoticeissuedId) || noticeIds.Contains(e.AdjustedNoticeissuedId));
            var invoiceReplaces = replaceInvoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && noticeIds.Contains(e.NoticeissuedId) || noticeIds.Contains(e.ReplaceNoticeissuedId));
            // Include loads the linked invoice, whose number, code, symbol, branch and status are
            // read below.
            var processOldCircular = processOldCircularDAL.GetAll().Include(e => e.tblIvoice).Where(e => e.CustomerId == CustomerId);
            if (Type > -1)
            {
                processOldCircular = processOldCircular.Where(e => e.Type == Type);
            }

            // Values from 0 to 4 filter all three sources; any other value, such as -1, leaves
            // Status unfiltered.
            if (Status > -1 && Status < 5)
            {
                invoiceReplaces = invoiceReplaces.Where(e => e.Status == Status);
                adjustedInvoices = adjustedInvoices.Where(e => e.Status == Status);
                // For old-circular records, Status 2 also accepts 4. Adjustments and replacements
                // still require an exact match.
                if (Status == 2)
                {
                    processOldCircular = processOldCircular.Where(e => e.Status == 2 || e.Status == 4);
                }
                else
                {
                    processOldCircular = processOldCircular.Where(e => e.Status == Status);
                }
            }
            // Matches either the original or the processed invoice number, so a search finds the
            // pair from either side.
            if (invoiceNo > 0)
            {
                adjustedInvoices = adjustedInvoices.Where(e => e.InvoiceNumber == invoiceNo || e.AdjustedInvoiceNumber == invoiceNo);
                invoiceReplaces = invoiceReplaces.Where(e => e.InvoiceNumber == invoiceNo || e.ReplaceInvoiceNumber == invoiceNo);
                processOldCircular = processOldCircular.Where(e => e.InvoiceNumber == invoiceNo || e.tblIvoice.InvoiceNumber == invoiceNo);
            }
            if (!String.IsNullOrEmpty(TemptCode))
            {
                processOldCircular = processOldCircular.Where(e => e.tblIvoice.TemptCode == TemptCode);

            }
            if (!String.IsNullOrEmpty(Symbol))
            {
                processOldCircular = processOldCircular.Where(e => e.tblIvoice.Symbol == Symbol);
            }

            if (branchId > 0)
            {
                processOldCircular = processOldCircular.Where(e => e.tblIvoice.BranchId == branchId);
            }
            // Pairs each kept notice with its template code, giving the id, code and symbol lookup
            // used by both joins in z.
            var noticeTempts = noticeList.Join(tmpTempts, notice => notice.IvoiceTemptId, tempt => tempt.Id, (notice, tempt) => new { Id = notice.Id, TemptCode = tempt.TemptCode, Symbol = notice.Symbol });

            List<ProcessInvoiceModel> tmp1 = new List<ProcessInvoiceModel>();
            List<ProcessInvoiceModel> tmp2 = new List<ProcessInvoiceModel>();
            List<ProcessInvoiceModel> tmpTemp = new List<ProcessInvoiceModel>();
            if (getAll == 0 || getAll == 1)
            {
                // Adjustment rows copy their Adjusted* fields into the shared Processed* fields
                // and keep their own Type.
                tmp1 = adjustedInvoices.Select(e => new ProcessInvoiceModel
                {
                    Id = e.Id,
                    ProcessedContent = e.AdjustedContent,
                    ProcessedDate = e.AdjustedDate,
                    ProcessedInvoiceId = e.AdjustedInvoiceId,
                    ProcessedInvoiceNumber = e.AdjustedInvoiceNumber,
                    ProcessedNoticeissuedId = e.AdjustedNoticeissuedId,
                    ProcessedUrl = e.AdjustedUrl,
                    CreateBy = e.CreateBy,
                    CreateDate = e.CreateDate,
                    CustomerID = e.CustomerID,
                    InvoiceId = e.InvoiceId,
                    InvoiceNumber = e.InvoiceNumber,
                    ModifiedBy = e.ModifiedBy,
                    ModifiedDate = e.ModifiedDate,
                    NoticeissuedId = e.NoticeissuedId,
                    Status = e.Status,
                    Type = e.Type,
                    DocumentNo = e.DocumentNo,
                    BeforeAdjust = e.BeforeAdjust,
                    AfterAdjust = e.AfterAdjust,
                    IsProcessOld = false,
                    IsAdjusted = true,
                    IsReplace = false

                }).ToList();
            }
            if (getAll == 0 || getAll == 2)
            {
                tmp2 = invoiceReplaces.Select(e => new ProcessInvoiceModel
                {
                    Id = e.Id,
                    ProcessedContent = e.ReplaceContent,
                    ProcessedDate = e.ReplaceDate,
                    ProcessedInvoiceId = e.ReplaceInvoiceId,
                    ProcessedInvoiceNumber = e.ReplaceInvoiceNumber,
                    ProcessedNoticeissuedId = e.ReplaceNoticeissuedId,
                    ProcessedUrl = e.ReplaceUrl,
                    CreateBy = e.CreateBy,
                    CreateDate = e.CreateDate,
                    CustomerID = e.CustomerID,
                    InvoiceId = e.InvoiceId,
                    InvoiceNumber = e.InvoiceNumber,
                    ModifiedBy = e.ModifiedBy,
                    ModifiedDate = e.ModifiedDate,
                    NoticeissuedId = e.NoticeissuedId,
                    Status = e.Status,
                    DocumentNo = e.DocumentNo,
                    Type = 4,
                    IsProcessOld = false,
                    IsAdjusted = false,
                    IsReplace = true

                }).ToList();
            }
            // Restricts old-circular records to the same kind the getAll value selects: 0 for
            // adjustments and 4 for replacements. Other getAll values leave them unrestricted.
            if (getAll == 1)
            {
                processOldCircular = processOldCircular.Where(e => e.Type == 0);
            }
            if (getAll == 2)
            {
                processOldCircular = processOldCircular.Where(e => e.Type == 4);
            }
            // Old-circular rows come from the included invoice, with InvoiceId and NoticeissuedId
            // set to 0. They never pass through the joins below, so the date range does not apply
            // to them.
            tmpTemp = processOldCircular.Select(e => new ProcessInvoiceModel
                {
                    Id = e.Id,
                    ProcessedContent = e.Reason,
                    ProcessedDate = e.DateofInvoice,
                    ProcessedInvoiceId = e.tblIvoice.Id,
                    ProcessedInvoiceNumber = e.tblIvoice.InvoiceNumber,
                    ProcessedNoticeissuedId = e.tblIvoice.NoticeissuedId,
                    ProcessedTemptCode = e.tblIvoice.TemptCode,
                    ProcessedSymbol = e.tblIvoice.Symbol,
                    ProcessedInvoiceDate = e.tblIvoice.DateofInvoice,
                    ProcessedUrl = e.FileUrl,
                    CreateBy = e.CreateBy,
                    CreateDate = e.CreateDate,
                    CustomerID = e.CustomerId,
                    InvoiceId = 0,
                    InvoiceNumber = e.InvoiceNumber,
                    TemptCode = e.TemptCode,
                    Symbol = e.Symbol,
                    ModifiedBy = e.ModifiedBy,
                    ModifiedDate = e.ModifiedDate,
                    NoticeissuedId = 0,
                    Status = e.Status,
                    DocumentNo = e.DocumentNo,
                    Type = e.Type,
                    InvoiceStatus = e.tblIvoice.Status,
                    IsProcessOld = true,
                    IsAdjusted = false,
                    IsReplace = false

                }).ToList();
            // Holds the adjustment and replacement rows, which are enriched by the joins below.
            var y = tmp1.Union(tmp2);
            var ProcessedInvoiceId = y.Select(e => e.ProcessedInvoiceId).Distinct().ToList();
            var InvoiceIds = y.Select(e => e.InvoiceId).Distinct().ToList();

            // These are the processed (new) invoices. The fd and td bounds apply to their
            // DateofInvoice, so a row is kept based on the new invoice's date.
            var invoices = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && ProcessedInvoiceId.Contains(e.Id));
            if (branchId != 0)
                invoices = invoices.Where(e => e.BranchId == branchId);
            if (fd != null)
            {
                invoices = invoices.Where(e => e.DateofInvoice >= fd);
                invoices = invoices.Where(e => e.DateofInvoice >= fd);
            }
            if (td != null)
            {
                invoices = invoices.Where(e => e.DateofInvoice <= td);
                invoices = invoices.Where(e => e.DateofInvoice <= td);
            }

            var x2 = invoices.Select(e => new { e.Id, e.DateofInvoice, e.TotalMoney, e.AuthorisedCollection, e.InvoiceType, e.InvoiceTypeType, e.TaxID, e.Status }).ToList();
            // Only notices with status 2 or 5 qualify. The original invoice must belong to one of
            // them, or its row drops at the last join.
            var tmpNotices = noticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerId && (e.Status == 5 || e.Status == 2)).Select(e => e.Id);
            int[] tmpNoticeIds = tmpNotices.ToArray();
            var invoices2 = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && InvoiceIds.Contains(e.Id) && tmpNoticeIds.Contains(e.NoticeissuedId));
            if (branchId != 0)
                invoices2 = invoices2.Where(e => e.BranchId == branchId);

            var y2 = invoices2.Select(e => new { e.Id, e.DateofInvoice, e.TotalMoney, e.AuthorisedCollection }).ToList();

            // Each Join is an inner join. A row is dropped if its original notice or processed
            // notice is missing from noticeTempts, if its processed invoice failed the branch or
            // date filters, or if its original invoice is not in y2. Notice ids are cast to
            // nullable to match the nullable key types on the process rows.
            var z = y.Join(noticeTempts, process => process.NoticeissuedId, notice => (int?)notice.Id, (process, notice) => new { process = process, notice = notice })
                    .Join(noticeTempts, a => a.process.ProcessedNoticeissuedId, notice2 => (int?)notice2.Id, (a, notice2) => new { process = a.process, notice = a.notice, notice2 = notice2 })
                    .Join(x2, a => a.process.ProcessedInvoiceId, invoice => (long?)invoice.Id, (a, invoice) => new { process = a.process, notice = a.notice, notice2 = a.notice2, invoice = invoice })
                    .Join(y2, a => a.process.InvoiceId, invoice2 => (long?)invoice2.Id, (a, invoice2) => new ProcessInvoiceModel()
                    {
                        Id = a.process.Id,
                        ProcessedContent = a.process.ProcessedContent,
                        ProcessedDate = a.process.ProcessedDate,
                        ProcessedInvoiceId = a.process.ProcessedInvoiceId,
                        ProcessedInvoiceNumber = a.process.ProcessedInvoiceNumber,
                        ProcessedNoticeissuedId = a.process.ProcessedNoticeissuedId,
                        ProcessedUrl = a.process.ProcessedUrl,
                        CreateBy = a.process.CreateBy,
                        CreateDate = a.process.CreateDate,
                        CustomerID = a.process.CustomerID,
                        InvoiceId = a.process.InvoiceId,
                        InvoiceNumber = a.process.InvoiceNumber,
                        ModifiedBy = a.process.ModifiedBy,
                        ModifiedDate = a.process.ModifiedDate,
                        NoticeissuedId = a.process.NoticeissuedId,
                        Status = a.process.Status,
                        DocumentNo = a.process.DocumentNo,

                        ProcessedInvoiceDate = a.invoice.DateofInvoice,
                        AfterAdjust = a.process.AfterAdjust,
                        BeforeAdjust = a.process.BeforeAdjust,


                        TemptCode = a.notice.TemptCode,
                        Symbol = a.notice.Symbol,
                        ProcessedSymbol = a.notice2.Symbol,
                        ProcessedTemptCode = a.notice2.TemptCode,

                        ProcessedTotalAmount = a.invoice.TotalMoney + a.invoice.AuthorisedCollection,
                        TotalAmount = invoice2.TotalMoney + invoice2.AuthorisedCollection,
                        Type = a.process.Type,
                        InvoiceType = a.invoice.InvoiceType ?? 0,
                        InvoiceTypeType = a.invoice.InvoiceTypeType ?? 0,
                        TaxID = a.invoice.TaxID,
                        IsProcessOld = a.process.IsProcessOld,
                        IsReplace = a.process.IsReplace,
                        IsAdjusted = a.process.IsAdjusted,
                        InvoiceStatus = a.invoice.Status
                    });
            // This repeats the Type filter on the adjustment and replacement rows. With the
            // default Type 0, every replacement row (Type 4) is removed here.
            if (Type > -1)
            {
                z = z.Where(e => e.Type == Type);
            }
            z = z.OrderByDescending(e => e.CreateDate);
            
            List<ProcessInvoiceModel> tmp = z.ToList();
            if (tmpTemp.Count >0)
            {
                tmp = tmp.Union(tmpTemp).ToList();
            }
            // Sets each label by changing the row in place. An old-circular row gets the
            // adjustment label for Type 0 and the replacement label for any other Type. The other
            // rows are labelled by their IsReplace or IsAdjusted flag.
            tmp=tmp.Select(e =>  {
                if (e.IsProcessOld)
                {
                    e.txtStatus = e.Type == 0 ? "Điều chỉnh" : "Thay thế";
                }else if(e.IsReplace)
                {
                    e.txtStatus = "Thay thế";
                }
                else if(e.IsAdjusted)
                {
                    e.txtStatus = "Điều chỉnh";
                }
                return e;
                }).ToList();
            // Sorted again because the union puts old-circular rows after the ordered z rows.
            tmp = tmp.OrderByDescending(e => e.CreateDate).ToList();
            return tmp;
        }
    }
}
