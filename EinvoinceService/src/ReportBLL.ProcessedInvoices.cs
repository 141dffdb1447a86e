/*
 * Builds one list of processed-invoice records for a customer by merging adjustment records,
 * replacement records and old-circular processing records. Adjustment and replacement records are
 * first scoped through the customer's invoice templates and issued notices. They are then joined
 * in memory with notice and invoice data to fill in template codes, symbols, dates and totals, and
 * a record with no match in any of those joins is dropped. Old-circular records are filtered
 * directly on their linked invoice and appended unchanged. The getAll argument chooses which kinds
 * are included, and the result is sorted by creation date, then invoice number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Einvoince.Domain;
using Einvoince.DAL;
using System.Data.Entity;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        

        /// <summary>
        /// Type filters only old-circular rows, and any value of -1 or below turns that filter off.
        /// getAll 0 returns every kind, 1 adjustments, 2 replacements, and any other value leaves
        /// only old-circular rows with no kind filter. fd and td are inclusive bounds on the
        /// processed invoice's date.
        /// </summary>
        public List<ProcessInvoiceModel> GetListProcessInvoices(int? CustomerId, int Type = 0, string TemptCode = "", string Symbol = "", int invoiceNo = 0, DateTime? fd = null, DateTime? td = null, int branchId = 0, int getAll = 0)
        {

            var invoiceTempt = invoiceTemptDAL.GetAll().Where(e => e.CustomerID == CustomerId);
            var notices = noticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerId);
            // Templates and notices are narrowed only when both code and symbol are given, and
            // branch only inside that case. With just one of them given, adjustment and
            // replacement records stay scoped to all of the customer's notices, while old-circular
            // rows are still filtered by the given value further down.
            if (!string.IsNullOrEmpty(TemptCode) && !string.IsNullOrEmpty(Symbol))
            {
                invoiceTempt = invoiceTempt.Where(e => e.TemptCode == TemptCode);
                notices = notices.Where(e => e.Symbol == Symbol);
                if (branchId > 0)
                {
                    invoiceTempt = invoiceTempt.Where(e => e.BranchId == branchId);
                    notices = notices.Where(e => e.BranchId == branchId);
                }
            }
            // Materializing ids here lets the later Contains calls over plain arrays translate to
            // SQL IN lists instead of nested queries.
            var temptIds = invoiceTempt.Select(e => new { e.Id, e.TemptCode }).ToList();

            int[] temptIds2 = temptIds.Select(e => e.Id).Distinct().ToArray();
            var noticeIds = notices.Where(e => temptIds2.Contains(e.IvoiceTemptId)).Select(e => new { e.Id, e.Symbol, e.IvoiceTemptId }).ToList();

            int[] noticeIds2 = noticeIds.Select(e => e.Id).Distinct().ToArray();
            // A record qualifies when its original notice is in the selected set for this
            // customer, or when its adjusted notice is in that set; replacements use the same rule
            // at the next line.
            var listAdjustedInvoices = adjustedInvoiceDAL.GetAll().Where(e => (e.CustomerID == CustomerId && noticeIds2.Contains(e.NoticeissuedId)) || noticeIds2.Contains(e.AdjustedNoticeissuedId));
            var listReplaceInvoices = replaceInvoiceDAL.GetAll().Where(e => (e.CustomerID == CustomerId && noticeIds2.Contains(e.NoticeissuedId)) || noticeIds2.Contains(e.ReplaceNoticeissuedId));

            var listProcessOldCirculars = processOldCircularDAL.GetAll().Include(e => e.tblIvoice).Where(e => e.CustomerId == CustomerId);
            // The default Type of 0 keeps only Type 0 rows, so callers wanting every type must
            // pass a negative value.
            if (Type > -1)
            {
                listProcessOldCirculars = listProcessOldCirculars.Where(e => e.Type == Type);
            }

            // The number may match either the original or the processed invoice, so searching 15
            // finds records whose original is 15 and records whose adjusted or replacing invoice
            // is 15.
            if (invoiceNo > 0)
            {
                listAdjustedInvoices = listAdjustedInvoices.Where(e => e.InvoiceNumber == invoiceNo || e.AdjustedInvoiceNumber == invoiceNo);
                listReplaceInvoices = listReplaceInvoices.Where(e => e.InvoiceNumber == invoiceNo || e.ReplaceInvoiceNumber == invoiceNo);
                listProcessOldCirculars = listProcessOldCirculars.Where(e => e.InvoiceNumber == invoiceNo || e.tblIvoice.InvoiceNumber == invoiceNo);
            }

            // These old-circular filters apply independently of each other and test the linked new
            // invoice, not the record's own TemptCode and Symbol fields.
            if (!string.IsNullOrEmpty(TemptCode))
            {
                listProcessOldCirculars = listProcessOldCirculars.Where(e => e.tblIvoice.TemptCode == TemptCode);
            }
            if (!string.IsNullOrEmpty(Symbol))
            {
                listProcessOldCirculars = listProcessOldCirculars.Where(e => e.tblIvoice.Symbol == Symbol);
            }
            if (branchId > 0)
            {
                listProcessOldCirculars = listProcessOldCirculars.Where(e => e.tblIvoice.BranchId == branchId);
            }
            // Pairs each selected notice id with its template code and symbol; the join chain
            // below looks up both the original and the processed notice here.
            var noticec = noticeIds.Join(temptIds, notice => notice.IvoiceTemptId, tempt => tempt.Id, (notice, tempt) => new {Id = notice.Id, TemptCode = tempt.TemptCode, Symbol = notice.Symbol});
            var listProcess = new List<ProcessInvoiceModel>();
            var listProcess2 = new List<ProcessInvoiceModel>();
            var listProcess3 = new List<ProcessInvoiceModel>();
            // getAll 0 or 1 loads adjustments; otherwise listProcess stays empty and contributes
            // nothing to the union.
            if (getAll == 0 || getAll == 1)
            {
                listProcess = listAdjustedInvoices.Select(e => new ProcessInvoiceModel()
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
                // Type is set to the Replace constant rather than copied, so replacement rows
                // carry a fixed kind.
                listProcess2 = listReplaceInvoices.Select(e => new ProcessInvoiceModel()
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
                    Type = (int)ProcessInvoiceType.Replace,
                    IsProcessOld = false,
                    IsAdjusted = false,
                    IsReplace = true
                }).ToList();
            }
            
            // These restrictions stack with the Type filter above, so a row must satisfy both when
            // Type is non-negative.
            if (getAll == 1)
            {
                listProcessOldCirculars = listProcessOldCirculars.Where(e => e.Type == (int)ProcessInvoiceType.Adjusted);
            }
            if (getAll == 2)
            {
                listProcessOldCirculars = listProcessOldCirculars.Where(e => e.Type == (int)ProcessInvoiceType.Replace);
            }
            // InvoiceId and NoticeissuedId are set to 0 because these rows describe the original
            // invoice only through their own number, template code and symbol; the processed side
            // comes from tblIvoice. The fd and td range is never applied to these rows.
            listProcess3 = listProcessOldCirculars.Select(e => new ProcessInvoiceModel()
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
            // Union removes duplicates by the model's equality and stays deferred, so it is
            // re-enumerated by each of the next queries and by the join chain.
            var listUnion = listProcess.Union(listProcess2);
            var ProcessedInvoiceId = listUnion.Select(e => e.ProcessedInvoiceId).Distinct().ToList();
            var InvoiceIds = listUnion.Select(e => e.InvoiceId).Distinct().ToList();
            // Branch and date limits here apply to the processed invoice; because the join chain
            // uses inner joins, any adjustment or replacement whose processed invoice is filtered
            // out disappears from the result.
            var invoices = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && (ProcessedInvoiceId.Contains(e.Id)));
            if (branchId != 0)
            {
                invoices = invoices.Where(e => e.BranchId == branchId);
            }
            if (fd.HasValue)
            {
                // Both bounds are inclusive comparisons against DateofInvoice.
                invoices = invoices.Where(e => e.DateofInvoice >= fd);
                invoices = invoices.Where(e => e.DateofInvoice >= fd);
            }
            if (td.HasValue)
            {
                invoices = invoices.Where(e => e.DateofInvoice <= td);
                invoices = invoices.Where(e => e.DateofInvoice <= td);
            }
            var listInvoices = invoices.Select(e => new { Id = e.Id, DateofInvoice = e.DateofInvoice, TotalMoney = e.TotalMoney, AuthorisedCollection = e.AuthorisedCollection, InvoiceType = e.InvoiceType, InvoiceTypeType = e.InvoiceTypeType, TaxID = e.TaxID, Status = e.Status }).ToList();
            // Only originals attached to a notice in New or Approved status are kept, so an
            // original under any other notice status drops its record in the final join.
            var listNoticeIssueds = noticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerId && (e.Status == (int)NoticeissuedStatus.New || e.Status == (int)NoticeissuedStatus.Approved));
            int[] tmpNoticeIds = listNoticeIssueds.Select(e => e.Id).ToArray();
            var originalInvoiceNumber = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && InvoiceIds.Contains(e.Id) && tmpNoticeIds.Contains(e.NoticeissuedId));
            if (branchId != 0)
            {
                originalInvoiceNumber = originalInvoiceNumber.Where(e => e.BranchId == branchId);
            }
            var listorginalInvoiceNumbers = originalInvoiceNumber.Select(e => new { Id = e.Id, DateofInvoice = e.DateofInvoice, TotalMoney = e.TotalMoney, AuthorisedCollection = e.AuthorisedCollection }).ToList();
            // Four inner joins: original notice, processed notice, processed invoice and original
            // invoice. Keys are wrapped as nullable to match the record fields' types, and a
            // record missing any one match is excluded.
            var models = listUnion.Join(noticec, process => process.NoticeissuedId, notice => new int?(notice.Id), (process, notice) => new { process, notice }).Join(noticec, a => a.process.ProcessedNoticeissuedId, notice2 => new int?(notice2.Id), (a, notice2) => new {a, notice2 }).Join(listInvoices, a => a.a.process.ProcessedInvoiceId, invoice => new long?(invoice.Id), (a, invoice) => new {a, invoice}).Join(listorginalInvoiceNumbers, a => a.a.a.process.InvoiceId, invoice2 => new long?(invoice2.Id), (a, invoice2) =>
            {
                // Totals add TotalMoney and AuthorisedCollection, so an invoice with 1,000,000 and
                // 50,000 reports 1,050,000; missing InvoiceType and InvoiceTypeType fall back to
                // Original and None.
                ProcessInvoiceModel ee = new ProcessInvoiceModel() { Id = a.a.a.process.Id, ProcessedContent = a.a.a.process.ProcessedContent, ProcessedDate = a.a.a.process.ProcessedDate, ProcessedInvoiceId = a.a.a.process.ProcessedInvoiceId, ProcessedInvoiceNumber = a.a.a.process.ProcessedInvoiceNumber, ProcessedNoticeissuedId = a.a.a.process.ProcessedNoticeissuedId, ProcessedUrl = a.a.a.process.ProcessedUrl, CreateBy = a.a.a.process.CreateBy, CreateDate = a.a.a.process.CreateDate, CustomerID = a.a.a.process.CustomerID, InvoiceId = a.a.a.process.InvoiceId, InvoiceNumber = a.a.a.process.InvoiceNumber, ModifiedBy = a.a.a.process.ModifiedBy, ModifiedDate = a.a.a.process.ModifiedDate, NoticeissuedId = a.a.a.process.NoticeissuedId, Status = a.a.a.process.Status, DocumentNo = a.a.a.process.DocumentNo,
                    ProcessedInvoiceDate = a.invoice.DateofInvoice,
                    AfterAdjust = a.a.a.process.AfterAdjust,
                    BeforeAdjust = a.a.a.process.BeforeAdjust,
                    TemptCode = a.a.a.notice.TemptCode,
                    Symbol = a.a.a.notice.Symbol,
                    ProcessedSymbol = a.a.notice2.Symbol,
                    ProcessedTemptCode = a.a.notice2.TemptCode,
                    ProcessedTotalAmount = a.invoice.TotalMoney + a.invoice.AuthorisedCollection,
                    TotalAmount = invoice2.TotalMoney + invoice2.AuthorisedCollection,
                    Type = a.a.a.process.Type,
                    InvoiceType = a.invoice.InvoiceType ?? (int)InvoiceType.Original,
                    InvoiceTypeType = a.invoice.InvoiceTypeType ?? (int)InvoiceTypeType.None,
                    TaxID = a.invoice.TaxID,
                    IsProcessOld = a.a.a.process.IsProcessOld,
                    IsReplace = a.a.a.process.IsReplace,
                    IsAdjusted = a.a.a.process.IsAdjusted,
                    InvoiceStatus = a.invoice.Status
                };
                return ee;
            }).OrderByDescending(e => e.CreateDate).ToList();
            // Old-circular rows are merged through Union only when present, again removing rows
            // equal under the model's equality.
            if (listProcess3.Count > 0)
            {
                models = models.Union(listProcess3).ToList();
            }
            // This sort fixes the final order, replacing the descending CreateDate order from the
            // join step; ties on CreateDate fall back to ascending InvoiceNumber.
            models = models.OrderBy(e => e.CreateDate).ThenBy(e => e.InvoiceNumber).ToList();
            return models;
        }
    }
}
