/*
 * Lists a customer's issued notices that have Status 2, filtered by branch, and enriches each one
 * with data from its template and that template's linked sample. It runs three queries in a fixed
 * order: the notices first, then their templates by id set, then the samples referenced by those
 * templates. Joining and mapping happen in memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Einvoince.Domain;
using Einvoince.DAL;

namespace Einvoince.Service
{
    public partial class NoticeBLL: BLLBase
    {
        /// <summary>
        /// 获取正在使用的发票通知书
        /// </summary>
        public IList<NoticeUsingModel> GetUsingNoticesDeclaration(int customerId, int BranchId = 0, bool masterSeeAll = true)
        {
            var temp = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId && e.Status == 2);

            // A positive BranchId limits results to that branch. With BranchId 0 and masterSeeAll
            // true, every branch is kept. With masterSeeAll false, only notices whose BranchId is
            // null or 0 are kept.
            if (BranchId > 0)
            {
                temp = temp.Where(e => e.BranchId == BranchId);
            }
            else if (!masterSeeAll)
            {
                temp = temp.Where(e => e.BranchId == null || e.BranchId == 0);
            }
            // ToList runs the notice query once, so the loop below works only on the projected
            // in-memory rows.
            var noticeissureds = temp.Select(e => new { e.Id, e.FromNumber, e.IvoiceTemptId, e.Number ,e.ToNumber, e.Symbol, e.CurrentNumber, e.NoticeissuedDate, e.BranchId, e.DeclarationId }).ToList();
            var sampleCusIds = noticeissureds.Select(e => e.IvoiceTemptId).Distinct().ToArray();
            // Templates are loaded once by id set instead of per notice; a notice whose template
            // is missing is skipped.
            var sampleCuss = invoicetemptDAL.GetAll().Where(e => sampleCusIds.Contains(e.Id)).ToArray();
            // Sample ids come from the templates actually found, not from the notices.
            var sampleSyssIds = sampleCuss.Select(e => e.CusivoiceTemptId).ToArray();
            var sampleSyss = sampleDAL.GetAll().Where(e => sampleSyssIds.Contains(e.Id)).ToArray();
            IList<NoticeUsingModel> model = new List<NoticeUsingModel>();
            foreach (var notice in noticeissureds)
            {
                var tempt = sampleCuss.FirstOrDefault(cil => cil.Id == notice.IvoiceTemptId);
                if (tempt == null) continue;
                // A null issue date becomes the current time, and a null DeclarationId becomes 0.
                NoticeUsingModel item = new NoticeUsingModel()
                {
                    Id = notice.Id,
                    FromNumber = notice.FromNumber,
                    ToNumber = notice.ToNumber,
                    Symbol = notice.Symbol,
                    Number = notice.Number,
                    IvoiceTemptId = notice.IvoiceTemptId,
                    NoticeissuedDate = notice.NoticeissuedDate ?? DateTime.Now,
                    IvoiceTemptCode = sampleCuss.FirstOrDefault(cil => cil.Id == notice.IvoiceTemptId).TemptCode,
                    CurrentNumber = notice.CurrentNumber,
                    DeclarationId = notice.DeclarationId??0
                };
                // When no sample matches the template's CusivoiceTemptId, Type and InvoiceType
                // keep their default values.
                var cust = sampleSyss.FirstOrDefault(e => e.Id == sampleCuss.FirstOrDefault(cil => cil.Id == notice.IvoiceTemptId).CusivoiceTemptId);
                if (cust != null)
                {
                    item.Type = cust.Type;
                    item.InvoiceType = cust.InvoiceType;
                }
                // A null BranchId is stored as 0.
                item.BrandId = notice.BranchId ?? 0;
                model.Add(item);
            }
            // The list is empty when no notice matches or none has a template.
            return model;
        }
    }
}
