/*
 * Lists a customer's notices, excluding status 3, as NoticeCustomerModel objects, narrowed by
 * branch and symbol prefix. Filters are chained onto one query and materialized once. Each
 * notice's TemptCode is then filled in from its template, and all templates are fetched in a
 * single batch lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;

namespace Einvoince.Service
{ 
    public partial class NoticeBLL:BLLBase
    {
        public List<NoticeCustomerModel> GetNotices(int customerId,int BranchId=0, bool masterSeeAll = true, bool? CMCQT = null)
        {
            var lst = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId && e.Status != 3);

            // A positive BranchId keeps only that branch. Otherwise masterSeeAll decides: true
            // keeps all branches, false keeps only notices with no branch (null or 0).
            if (BranchId > 0)
            {
                lst = lst.Where(e => e.BranchId == BranchId);
            }
            else
            {
                if (!masterSeeAll)
                    lst = lst.Where(e => e.BranchId == null || e.BranchId == 0);
            }
            // A null CMCQT applies no symbol filter. True keeps symbols starting with "C" and
            // false keeps those starting with "K".
            if (CMCQT == true)
            {
                lst = lst.Where(e => e.Symbol.StartsWith("C"));
            }
            else if(CMCQT == false)
            {
                lst = lst.Where(e => e.Symbol.StartsWith("K"));
            }

            var lstTmp = lst.Select(e => new NoticeCustomerModel
            {
                Id = e.Id,
                ContractNumberId = e.ContractNumberId,
                CustomerId = e.CustomerId,
                FileUrl = e.FileUrl,
                FromNumber = e.FromNumber,
                IvoiceTemptId = e.IvoiceTemptId,
                NoticeissuedChangeId = e.NoticeissuedChangeId,
                Number = e.Number,
                ToNumber = e.ToNumber,
                Symbol = e.Symbol,
                Status = e.Status,
                NoticeissuedDate = e.NoticeissuedDate,
                NumberDelete = e.NumberDelete,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                CancelReasons = e.CancelReasons,
                BranchId = e.BranchId,
                OldNumber = e.OldNumber,
                SendInvoiceType = e.SendInvoiceType,
                CustomerLicenseId = e.CustomerLicenseId
            }).ToList();

            // Distinct template ids let one query load every template the list needs.
            var sampleCusIds = lstTmp.Select(e => e.IvoiceTemptId).Distinct().ToArray();
            var sampleCuss = invoicetemptDAL.GetAll().Where(e => sampleCusIds.Contains(e.Id)).ToArray();

            // The Select changes the existing models in place, and ToList forces it to run.
            lstTmp = lstTmp.Select(e =>
            {
                var temp = sampleCuss.FirstOrDefault(t => t.Id == e.IvoiceTemptId);
                // A notice whose template is not found keeps TemptCode unset.
                if (temp != null)
                {
                    e.TemptCode = temp.TemptCode;
                }

                return e;
            }).ToList();
            return lstTmp;
        }


    }
}
