/*
 * Builds one list of processed-invoice records for a customer. The list combines cancelled
 * invoices, adjustment records and replacement records, each projected into ProcessInvoiceModel.
 * The customer's templates and notices are loaded first. They limit which adjustment and
 * replacement records are read, and they later supply template code and symbol for each row.
 * Adjustment rows are matched to their original invoice and replacement rows to their replacing
 * invoice, and rows missing a notice or that invoice are dropped. The three groups are
 * concatenated and sorted by creation date, newest first.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using Library;
using System.Linq;
using System.IO.Compression;
using System.Transactions;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// CustomerId defaults to 0, and every query below filters on equality with it, so a call
        /// without an argument returns only records stored under customer 0. The ToList calls load
        /// query results into memory, and the joins further down run in memory on those lists.
        /// </summary>
        public List<ProcessInvoiceModel> GetListInvoicesDieuChinhThayThe(int CustomerId = 0)
        {
            // These two queries stay deferred. Only the columns projected below are read, which
            // keeps the in-memory lookup lists small.
            var query_tem = invoiceTemptDAL.GetAll().Where(e => e.CustomerID == CustomerId);
            var query_notice = noticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerId);
            // Template ids and codes are loaded once here and reused both as a filter for notices
            // and as the code source in seq3.
            var seq1 = (from tempt in query_tem
                        select new { tempt.Id, tempt.TemptCode }).ToList();
            // The id arrays feed Contains inside later queries, which Entity Framework turns into
            // an IN list. An empty array matches nothing, so a customer with no templates gets no
            // adjustment or replacement rows, only cancelled ones.
            var mau_so_ids = seq1.Select(e => e.Id).Distinct().ToArray();
            // Only notices under the customer's own templates are kept, so seq2 and seq3 cover the
            // same set of notices.
            var seq2 = (from notice in query_notice.Where(e => mau_so_ids.Contains(e.IvoiceTemptId))
                        select new { notice.Id, notice.Symbol, notice.IvoiceTemptId }).ToList();
            // Notice ids that decide which adjustment and replacement records are read from the
            // database.
            var ky_hieu_ids = seq2.Select(e => e.Id).Distinct().ToArray();
            // An adjustment record is read when either its original notice or its adjusting notice
            // is in the set. The joins further down then require both notices to be present in
            // seq3.
            var query_adj = adjustedInvoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && (ky_hieu_ids.Contains(e.NoticeissuedId) || ky_hieu_ids.Contains(e.AdjustedNoticeissuedId)));
            // Replacement records use the same rule, with ReplaceNoticeissuedId as the second
            // notice.
            var query_rep = replaceInvoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && (ky_hieu_ids.Contains(e.NoticeissuedId) || ky_hieu_ids.Contains(e.ReplaceNoticeissuedId)));
            // seq3 stays a deferred in-memory query pairing each notice id with its template code
            // and symbol. It is re-evaluated on each join that uses it, without touching the
            // database.
            var seq3 = from notice in seq2
                       join tempt in seq1 on notice.IvoiceTemptId equals tempt.Id
                       select new { notice.Id, tempt.TemptCode, notice.Symbol };


            // Both lists start empty so the unions and joins below still work when an Any check is
            // false. Each Any is its own database query before the projection runs.
            List<ProcessInvoiceModel> temps_adj = new List<ProcessInvoiceModel>();
            List<ProcessInvoiceModel> temps_rep = new List<ProcessInvoiceModel>();
            //chi tiet dieu chinh
            if (query_adj.Any())
            {
                // Adjusted* columns map onto the generic Processed* fields, and the record's own
                // Type value is kept.
                temps_adj = query_adj
                .Select(e => new ProcessInvoiceModel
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
                    AfterAdjust = e.AfterAdjust
                })
                .ToList();
            };

            // chi tiet thay the
            if (query_rep.Any())
            {
                // Replace* columns map the same way, but Type is the fixed value 4 for every
                // replacement record rather than read from the row. BeforeAdjust and AfterAdjust
                // are not copied, so they keep their default values.
                temps_rep = query_rep
                .Select(e => new ProcessInvoiceModel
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
                    Type = 4
                })
                .ToList();
            };

            // thay the/dieu chinh noi bo
            var ProcessedInvoiceId = temps_adj.Select(e => e.ProcessedInvoiceId).Union(temps_rep.Select(e => e.ProcessedInvoiceId)).Distinct().ToList();
            // Original invoice ids from both kinds of record, used together with the processed ids
            // on the previous line. Example: an adjustment with InvoiceId 10 and AdjustedInvoiceId
            // 11 puts 10 here and 11 in the previous list.
            var InvoiceIds = temps_adj.Select(e => e.InvoiceId).Union(temps_rep.Select(e => e.InvoiceId)).Distinct().ToList();
            // ds_tem holds invoices on the processing side, and replacement rows join to it
            // through ProcessedInvoiceId. Only invoices in ADJUSTED or REPLACED status enter, so a
            // replacement whose new invoice has another status is dropped later.
            var ds_tem = (from invoice in invoiceDAL.GetAll()
                          .Where(e => e.CustomerID == CustomerId && ProcessedInvoiceId.Contains(e.Id) && (e.Status == (int)CustommerInvoiceStatus.ADJUSTED || e.Status == (int)CustommerInvoiceStatus.REPLACED))
                          select new
                          {
                              // The anonymous rows carry only what the joins and totals need.
                              // processedDate is that invoice's own DateofInvoice.
                              invoiceId = invoice.Id,
                              processedDate = invoice.DateofInvoice,
                              TotalMoney = invoice.TotalMoney,
                              AuthorisedCollection = invoice.AuthorisedCollection,
                              InvoiceType = invoice.InvoiceType,
                              InvoiceTypeType = invoice.InvoiceTypeType,
                              TaxID = invoice.TaxID
                          }).ToList();
            // Ids of the customer's notices in PHAT_HANH or QUYET_TOAN status. ds_invoice admits
            // only invoices recorded under one of them.
            var tmpnoticeIds = noticeissuedDAL.GetAll()
                .Where(e => e.CustomerId == CustomerId && (e.Status == (int)NoticeissuedGetStatus.PHAT_HANH || e.Status == (int)NoticeissuedGetStatus.QUYET_TOAN))
                .Select(e => e.Id)
                .ToArray();
            // Adjustment rows join ds_invoice through InvoiceId. An adjustment therefore appears
            // only when its original invoice is ADJUSTED or REPLACED and sits under one of those
            // notices. Processed ids are also admitted here but are matched only if some InvoiceId
            // equals one of them.
            var ds_invoice = (from invoice in invoiceDAL.GetAll()
                              .Where(e => e.CustomerID == CustomerId && (InvoiceIds.Contains(e.Id) || ProcessedInvoiceId.Contains(e.Id)) && tmpnoticeIds.Contains(e.NoticeissuedId) && (e.Status == (int)CustommerInvoiceStatus.ADJUSTED || e.Status == (int)CustommerInvoiceStatus.REPLACED))
                              select new
                              {
                                  invoiceId = invoice.Id,
                                  processedDate = invoice.DateofInvoice,
                                  TotalMoney = invoice.TotalMoney,
                                  AuthorisedCollection = invoice.AuthorisedCollection,
                                  InvoiceType = invoice.InvoiceType,
                                  InvoiceTypeType = invoice.InvoiceTypeType,
                                  TaxID = invoice.TaxID
                              }).ToList();

            // Cancelled invoices come straight from the invoice table, with no template or notice
            // filter. Each invoice is its own processed record, so the original and Processed*
            // fields hold the same values. Template code and symbol come from the invoice row, and
            // both totals are TotalMoney plus AuthorisedCollection.
            var temps = (from invoice in invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && e.Status == (int)CustommerInvoiceStatus.CANCELED)
                         select new ProcessInvoiceModel
                         {
                             // Id holds the invoice id here, while adjustment and replacement rows
                             // hold their record id. Ids from different groups can therefore
                             // coincide.
                             Id = (int)invoice.Id,
                             ProcessedContent = invoice.ContentInvoiceDelete,
                             ProcessedDate = invoice.CancleDate,
                             ProcessedInvoiceId = invoice.Id,
                             ProcessedInvoiceNumber = invoice.InvoiceNumber,
                             ProcessedNoticeissuedId = invoice.NoticeissuedId,
                             ProcessedUrl = invoice.UrlInvoiceDelete,
                             CreateBy = invoice.CreateBy,
                             CreateDate = invoice.CreateDate,
                             CustomerID = invoice.CustomerID,
                             InvoiceId = invoice.Id,
                             InvoiceNumber = invoice.InvoiceNumber,
                             ModifiedBy = invoice.ModifiedBy,
                             ModifiedDate = invoice.ModifiedDate,
                             NoticeissuedId = invoice.NoticeissuedId,
                             Status = invoice.Status,
                             ProcessedInvoiceDate = invoice.DateofInvoice,
                             TemptCode = invoice.TemptCode,
                             Symbol = invoice.Symbol,
                             ProcessedSymbol = invoice.Symbol,
                             ProcessedTemptCode = invoice.TemptCode,
                             ProcessedTotalAmount = invoice.TotalMoney + invoice.AuthorisedCollection,
                             TotalAmount = invoice.TotalMoney + invoice.AuthorisedCollection,
                             Type = (int)InvoiceAdjustType.CANCELED,
                             InvoiceType = invoice.InvoiceType ?? 0,
                             InvoiceTypeType = invoice.InvoiceTypeType ?? 0,
                             TaxID = invoice.TaxID
                         }).ToList();
            // Each left join with DefaultIfEmpty is followed by the non-null filter, so it acts as
            // an inner join. An adjustment survives only if both of its notices are in seq3 and
            // its original invoice is in ds_invoice. If a key matched several rows, the adjustment
            // would appear once per match.
            var processes = (from process in temps_adj
                             join notice in seq3
                             on process.NoticeissuedId equals notice.Id
                             into notice_group
                             from notice1 in notice_group.DefaultIfEmpty()
                             join notice in seq3
                             on process.ProcessedNoticeissuedId equals notice.Id
                             into processed_notice_group
                             from notice2 in processed_notice_group.DefaultIfEmpty()
                             join invoice in ds_invoice
                             on process.InvoiceId equals invoice.invoiceId
                             into invoice_group
                             from invoice2 in invoice_group.DefaultIfEmpty()
                             where notice1 != null && notice2 != null && invoice2 != null
                             orderby process.CreateDate descending
                             select new ProcessInvoiceModel
                             {
                                 // invoice2 is matched on InvoiceId, so TotalAmount and
                                 // ProcessedInvoiceDate come from the original invoice, and
                                 // ProcessedTotalAmount stays unset for adjustments. Example:
                                 // TotalMoney 1000 and AuthorisedCollection 50 give TotalAmount
                                 // 1050.
                                 Id = process.Id,
                                 ProcessedContent = process.ProcessedContent,
                                 ProcessedDate = process.ProcessedDate,
                                 ProcessedInvoiceId = process.ProcessedInvoiceId,
                                 ProcessedInvoiceNumber = process.ProcessedInvoiceNumber,
                                 ProcessedNoticeissuedId = process.ProcessedNoticeissuedId,
                                 ProcessedUrl = process.ProcessedUrl,
                                 CreateBy = process.CreateBy,
                                 CreateDate = process.CreateDate,
                                 CustomerID = process.CustomerID,
                                 InvoiceId = process.InvoiceId,
                                 InvoiceNumber = process.InvoiceNumber,
                                 ProcessedInvoiceDate = invoice2.processedDate,
                                 ModifiedBy = process.ModifiedBy,
                                 ModifiedDate = process.ModifiedDate,
                                 NoticeissuedId = process.NoticeissuedId,
                                 Status = process.Status,
                                 DocumentNo = process.DocumentNo,
                                 AfterAdjust = process.AfterAdjust,
                                 BeforeAdjust = process.BeforeAdjust,
                                 TemptCode = notice1.TemptCode,
                                 Symbol = notice1.Symbol,
                                 ProcessedSymbol = notice2.Symbol,
                                 ProcessedTemptCode = notice2.TemptCode,
                                 TotalAmount = invoice2.TotalMoney + invoice2.AuthorisedCollection,
                                 Type = process.Type,
                                 InvoiceType = invoice2.InvoiceType ?? 0,
                                 InvoiceTypeType = invoice2.InvoiceTypeType ?? 0,
                                 TaxID = invoice2.TaxID
                             }).OrderByDescending(e => e.CreateDate).ToList();
            // Replacement rows join ds_tem through ProcessedInvoiceId, so invoice2 here is the
            // replacing invoice. Its date becomes ProcessedInvoiceDate, and its TotalMoney plus
            // AuthorisedCollection becomes ProcessedTotalAmount, while TotalAmount stays unset.
            // The same rule as for adjustments applies: both notices and the invoice must be
            // found.
            var processes_rep = (from process in temps_rep
                                 join notice in seq3
                                 on process.NoticeissuedId equals notice.Id
                                 into notice_group
                                 from notice1 in notice_group.DefaultIfEmpty()
                                 join notice in seq3
                                 on process.ProcessedNoticeissuedId equals notice.Id
                                 into processed_notice_group
                                 from notice2 in processed_notice_group.DefaultIfEmpty()
                                 join invoice in ds_tem
                                 on process.ProcessedInvoiceId equals invoice.invoiceId
                                 into invoice_group
                                 from invoice2 in invoice_group.DefaultIfEmpty()
                                 where notice1 != null && notice2 != null && invoice2 != null
                                 orderby process.CreateDate descending
                                 select new ProcessInvoiceModel
                                 {
                                     // Replacement rows swap the number and notice fields.
                                     // InvoiceNumber takes the replacement number and
                                     // NoticeissuedId takes the replacement notice, while the
                                     // Processed* fields take the original's. TemptCode and Symbol
                                     // follow the swap and come from the replacement notice through
                                     // notice2.
                                     Id = process.Id,
                                     ProcessedContent = process.ProcessedContent,
                                     ProcessedDate = process.ProcessedDate,
                                     ProcessedInvoiceId = process.ProcessedInvoiceId,
                                     ProcessedInvoiceNumber = process.InvoiceNumber,
                                     ProcessedNoticeissuedId = process.NoticeissuedId,
                                     ProcessedUrl = process.ProcessedUrl,
                                     CreateBy = process.CreateBy,
                                     CreateDate = process.CreateDate,
                                     CustomerID = process.CustomerID,
                                     InvoiceId = process.InvoiceId,
                                     InvoiceNumber = process.ProcessedInvoiceNumber,
                                     ModifiedBy = process.ModifiedBy,
                                     ModifiedDate = process.ModifiedDate,
                                     NoticeissuedId = process.ProcessedNoticeissuedId,
                                     Status = process.Status,
                                     DocumentNo = process.DocumentNo,
                                     ProcessedInvoiceDate = invoice2.processedDate,
                                     AfterAdjust = process.AfterAdjust,
                                     BeforeAdjust = process.BeforeAdjust,
                                     TemptCode = notice2.TemptCode,
                                     Symbol = notice2.Symbol,
                                     ProcessedSymbol = notice1.Symbol,
                                     ProcessedTemptCode = notice1.TemptCode,
                                     ProcessedTotalAmount = invoice2.TotalMoney + invoice2.AuthorisedCollection,
                                     Type = process.Type,
                                     InvoiceType = invoice2.InvoiceType ?? 0,
                                     InvoiceTypeType = invoice2.InvoiceTypeType ?? 0,
                                     TaxID = invoice2.TaxID
                                 }).OrderByDescending(e => e.CreateDate).ToList();
            // Rows are appended in group order: cancellations first, then adjustments, then
            // replacements. The earlier per-group sorts have no effect on the final order.
            temps.AddRange(processes);
            temps.AddRange(processes_rep);
            // This sort sets the final order. OrderByDescending is stable, so rows with equal
            // CreateDate keep the cancellation, adjustment, replacement order from the AddRange
            // calls.
            return temps.OrderByDescending(e => e.CreateDate).ToList();
        }
    }
}
