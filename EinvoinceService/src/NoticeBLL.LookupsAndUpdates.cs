/*
 * Reads and updates notice records for one customer through the notice data layer, the template
 * data layer and the sample data layer that this partial class holds. Lookups filter notices by
 * customer, template, symbol and numeric status codes, then project rows into NoticeCustomerModel
 * or NoticeUsingModel; some join template or sample rows to add their codes and types. Each update
 * loads one notice by id and throws BusinessException when none is found. It then overwrites
 * fields from the incoming model, calls Update and finally SaveChanges, which writes the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using AutoMapper;

namespace Einvoince.Service
{
   public partial class NoticeBLL : BLLBase
    {
        /// <summary>
        /// Returns every notice of the given template and customer whose status is 2, mapped field
        /// by field into NoticeCustomerModel; an empty list means none match.
        /// </summary>
        public List<NoticeCustomerModel> GetSymbolByIvoiceTemptId(int IvoiceTemptId,int CustomerId)
        {
           return noticeissuedDAL.GetAll().Where(e => e.IvoiceTemptId == IvoiceTemptId && e.CustomerId == CustomerId && e.Status == 2)
                .Select(e=>new NoticeCustomerModel{
                    Id=e.Id,
                    ContractNumberId=e.ContractNumberId,
                    CustomerId=e.CustomerId,
                    FileUrl=e.FileUrl,
                    FromNumber=e.FromNumber,
                    IvoiceTemptId=e.IvoiceTemptId,
                    NoticeissuedChangeId=e.NoticeissuedChangeId,
                    Number=e.Number,
                    ToNumber=e.ToNumber,
                    Symbol=e.Symbol,
                    Status=e.Status,
                    NoticeissuedDate=e.NoticeissuedDate,
                    NumberDelete=e.NumberDelete,
                    CreateBy=e.CreateBy,
                    CreateDate=e.CreateDate,
                    ModifiedBy=e.ModifiedBy,
                    ModifiedDate=e.ModifiedDate,
                    BranchId=e.BranchId,
                    CurrentNumber=e.CurrentNumber
                }).ToList();
        }
        /// <summary>
        /// Returns at most one notice matching template, customer and symbol, skipping only status
        /// 3, so records in statuses 1, 2, 4, 5 and 6 can all be returned.
        /// </summary>
        public NoticeCustomerModel CheckListNoticeissued(int IvoiceTemptId, string Symbol,int CustomerId)
        {
            // FirstOrDefault yields null when nothing matches, so callers must check the result
            // before use. CancelReasons is copied here but not by the list lookups above.
            return noticeissuedDAL.GetAll().Where(e => e.IvoiceTemptId == IvoiceTemptId && e.CustomerId == CustomerId && e.Symbol == Symbol && e.Status!=3)
                .Select(e => new NoticeCustomerModel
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
                    BranchId = e.BranchId,
                    CurrentNumber = e.CurrentNumber,
                    CancelReasons=e.CancelReasons
                }).FirstOrDefault();
        }
        /// <summary>
        /// Lists the customer's status 4 notices together with the code and type of their template.
        /// </summary>
        public List<NoticeCustomerModel> GetListCancelByCus(int CustomerId)
        {
            IQueryable<tblNoticeissued> notice = noticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerId && e.Status==4);
            IQueryable<tblIvoiceTempt> invTempt = invoicetemptDAL.GetAll().Where(e => e.Status != 3);
            // Inner join on template id, so a status 4 notice is dropped when its template has
            // status 3 or no template row exists.
            return notice.Join(invTempt, notic => notic.IvoiceTemptId, invTempt => invTempt.Id, (notic, invTempt) => new NoticeCustomerModel {
                Id=notic.Id,
                ContractNumberId=notic.ContractNumberId,
                CustomerId=notic.CustomerId,
                FileUrl=notic.FileUrl,
                FromNumber=notic.FromNumber,
                IvoiceTemptId=notic.IvoiceTemptId,
                NoticeissuedChangeId=notic.NoticeissuedChangeId,
                Number=notic.Number,
                ToNumber=notic.ToNumber,
                Symbol=notic.Symbol,
                Status=notic.Status,
                NoticeissuedDate=notic.NoticeissuedDate,
                NumberDelete=notic.NumberDelete,
                CreateBy=notic.CreateBy,
                CreateDate=notic.CreateDate,
                ModifiedBy=notic.ModifiedBy,
                ModifiedDate=notic.ModifiedDate,
                BranchId=notic.BranchId,
                CurrentNumber=notic.CurrentNumber,
                TemptCode=invTempt.TemptCode,
                InvoiceTemptType =invTempt.type
            }).ToList();
        }
        /// <summary>
        /// Overwrites the listed fields of the stored notice with the model's values, nulls
        /// included; fields not assigned below, such as CancelReasons, keep their stored values.
        /// </summary>
        public void UpdateNotice(NoticeCustomerModel model,int Id)
        {
            tblNoticeissued noticemodel = noticeissuedDAL.GetAll().Where(e => e.Id == Id).FirstOrDefault();
            if (noticemodel == null)
            {
                throw new BusinessException("Không tìm thấy dữ liệu.");
            }
            noticemodel.ContractNumberId = model.ContractNumberId;
            // The entity's CustomerId is set to 0 when the model carries no customer.
            noticemodel.CustomerId = model.CustomerId ?? 0;
            noticemodel.FileUrl = model.FileUrl;
            noticemodel.FromNumber = model.FromNumber;
            noticemodel.IvoiceTemptId = model.IvoiceTemptId;
            noticemodel.NoticeissuedChangeId = model.NoticeissuedChangeId;
            noticemodel.Number = model.Number;
            noticemodel.ToNumber = model.ToNumber;
            noticemodel.Symbol = model.Symbol;
            noticemodel.Status = model.Status;
            noticemodel.NoticeissuedDate = model.NoticeissuedDate;
            noticemodel.NumberDelete = model.NumberDelete;
            noticemodel.CreateBy = model.CreateBy;
            noticemodel.CreateDate = model.CreateDate;
            noticemodel.ModifiedBy = model.ModifiedBy;
            noticemodel.ModifiedDate = model.ModifiedDate;
            noticemodel.BranchId = model.BranchId;
            noticemodel.CurrentNumber = model.CurrentNumber;
            // Update marks the entity as changed; nothing reaches storage until SaveChanges runs
            // on the next line.
            noticeissuedDAL.Update(noticemodel);
            SaveChanges();
        }
        public List<NoticeCustomerModel> GetAllSymbolByIvoiceTemptId(int IvoiceTemptId, int CustomerId)
        {
            // Same projection as GetSymbolByIvoiceTemptId, but it accepts statuses 2, 4 and 5
            // instead of only 2.
            return noticeissuedDAL.GetAll().Where(e => e.IvoiceTemptId == IvoiceTemptId && e.CustomerId == CustomerId && (e.Status == 2 || e.Status == 4 || e.Status == 5))
                 .Select(e => new NoticeCustomerModel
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
                     BranchId = e.BranchId,
                     CurrentNumber = e.CurrentNumber
                 }).ToList();
        }
        /// <summary>
        /// Returns one entry per distinct template used by any of the customer's notices, whatever
        /// their status; only Id and TemptCode are filled.
        /// </summary>
        public List<NoticeCustomerModel> GetIvoiceTemptByStatus(int CustomerID)
        {
            IQueryable<tblNoticeissued> notices = noticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerID);
            // Distinct ids are collected into an array so the template query can filter by that
            // list; e.g. notices on templates 5, 5 and 7 give {5, 7} and two results.
            int[] ivoicetempIds=notices.Select(e=>e.IvoiceTemptId).Distinct().ToArray();
            return invoicetemptDAL.GetAll().Where(e => ivoicetempIds.Contains(e.Id)).Select(e => new NoticeCustomerModel {
                Id = e.Id,
                TemptCode=e.TemptCode
            }).ToList();
        }
        /// <summary>
        /// Finds the status 2 notice with this symbol and template code for the customer, and
        /// returns it combined with its template and sample data, or null when no chain matches.
        /// </summary>
        public NoticeUsingModel GetUsingNotice(string TemptCode,string Symbol, int CustomerID)
        {
            // Each of the three queries is run to a list, so the joins below work on data already
            // in memory.
            List<tblNoticeissued> notices = noticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerID && e.Symbol == Symbol && e.Status == 2).ToList();
            int[] ivoicetempIds = notices.Select(e => e.IvoiceTemptId).Distinct().ToArray();
            List<tblIvoiceTempt> temps= invoicetemptDAL.GetAll().Where(e => ivoicetempIds.Contains(e.Id) && e.TemptCode==TemptCode).ToList();
            // The sample key on a template is nullable; templates without one add a null entry
            // here that matches no sample.
            int?[] custemIds = temps.Select(e => e.CusivoiceTemptId).Distinct().ToArray();
            List<tblCusivoiceTempt> samples = sampleDAL.GetAll().Where(e => custemIds.Contains(e.Id)).ToList();
            // Two inner joins link notice to template and template to sample. For example, a
            // notice on template 7 whose sample id is 12 yields a result only if sample 12 was
            // loaded. The sample Id is cast to int? so that both join keys have the same type.
            return notices.Join(temps, notice => notice.IvoiceTemptId, temp => temp.Id, (notice, temp) => new { notice,temp })
                        .Join(samples, a=>a.temp.CusivoiceTemptId, sample=>(int?)sample.Id, (a,sample)=>new NoticeUsingModel {
                            Id=a.notice.Id,
                            Type=sample.Type,
                            InvoiceType=sample.InvoiceType,
                            CurrentNumber=a.notice.CurrentNumber,
                            FromNumber=a.notice.FromNumber,
                            ToNumber=a.notice.ToNumber,
                            NoticeissuedDate= a.notice.NoticeissuedDate??Now,
                            Symbol=a.notice.Symbol,
                            Number=a.notice.Number,
                            IvoiceTemptCode=a.temp.TemptCode,
                            BrandId=a.notice.BranchId??0,
                            IvoiceTemptId=a.temp.Id,
                            LHHoa=a.notice.LHHoa,
                            LKDLieu=a.notice.LKDLieu
                        }).FirstOrDefault();
        }
        /// <summary>
        /// Partial update of the numbering fields. Each number is written only when it is greater
        /// than -1, so -1 keeps the stored value while 0 is written.
        /// </summary>
        public void UpdateCustomNotice(NoticeCustomerModel model,int id)
        {
            tblNoticeissued noticemodel = noticeissuedDAL.GetAll().Where(e => e.Id == id).FirstOrDefault();
            if (noticemodel == null)
            {
                throw new BusinessException("Thông báo phát hành không tồn tại");
            }
            if (model.Number > -1)
                noticemodel.Number = model.Number;
            if (model.FromNumber > -1)
                noticemodel.FromNumber = model.FromNumber;
            if (model.ToNumber > -1)
                noticemodel.ToNumber = model.ToNumber;
            if (model.CurrentNumber > -1)
                noticemodel.CurrentNumber = model.CurrentNumber;
            // The date is replaced only when one is supplied.
            if (model.NoticeissuedDate != null)
                noticemodel.NoticeissuedDate = model.NoticeissuedDate;
            // CancelReasons and ModifiedBy are overwritten unconditionally, so a null in the model
            // clears the stored value.
            noticemodel.CancelReasons = model.CancelReasons;
            noticemodel.ModifiedBy = model.ModifiedBy;
            noticemodel.ModifiedDate = DateTime.Now;
            noticeissuedDAL.Update(noticemodel);
            SaveChanges();
        }
        /// <summary>
        /// Edits a notice that belongs to customerId and is in status 1 or 6; a notice in any other
        /// status, or one owned by another customer, is reported as not found.
        /// </summary>
        public void UpdateAddNoticeissued(NoticeCustomerModel model, int customerId, int id)
        {
            try
            {
                tblNoticeissued noticemodel = noticeissuedDAL.GetAll().Where(e => e.Id == id && e.CustomerId == customerId && (e.Status==1 || e.Status==6)).FirstOrDefault();
                if (noticemodel == null)
                {
                    throw new BusinessException("Không tìm thấy thông báo phát hành");
                }
                // These fields are copied as given, including nulls; only the three fields checked
                // below keep their stored values when the model leaves them out.
                noticemodel.ModifiedBy = model.ModifiedBy;
                noticemodel.ModifiedDate = Now;
                noticemodel.SendInvoiceType = model.SendInvoiceType;
                noticemodel.LHHoa = model.LHHoa;
                noticemodel.LKDLieu = model.LKDLieu;
                noticemodel.Number = model.Number;
                noticemodel.FromNumber = model.FromNumber;
                noticemodel.ToNumber = model.ToNumber;
                noticemodel.MCCQT = model.MCCQT;
                noticemodel.CMTMTTien = model.CMTMTTien;
                noticemodel.ExcludeSign = model.ExcludeSign;
                noticemodel.DeclarationId = model.DeclarationId;
                noticemodel.CMa = model.CMa;
                noticemodel.CustomerLicenseId = model.CustomerLicenseId;
                // The assignment is skipped only when the text form is empty, which for a nullable
                // value without a value is the case; a value that is present is always written.
                if (!string.IsNullOrEmpty(model.ContractNumberId.ToString()))
                    noticemodel.ContractNumberId = model.ContractNumberId;
                // Template ids of 0 or below leave the current template unchanged.
                if (model.IvoiceTemptId > 0)
                    noticemodel.IvoiceTemptId = model.IvoiceTemptId;
                if (!string.IsNullOrEmpty(model.Symbol))
                    noticemodel.Symbol = model.Symbol;
                // Editing a status 6 notice moves it back to status 1; a status 1 notice keeps its
                // status.
                if (noticemodel.Status == 6)
                    noticemodel.Status = 1;
               

                noticeissuedDAL.Update(noticemodel);

                SaveChanges();
            }
            catch (Exception ex)
            {
                // Every exception raised in the try, including the not-found BusinessException
                // above, is handed to CatchError.
                CatchError(ex);
            }
        }
    }
}
