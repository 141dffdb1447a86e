/*
 * Reads and updates the customer's issuance notices and their invoice templates. GetLastestNotice
 * picks one notice for a template and customer. It prefers an issued notice over an expired one
 * and takes the newest issue date. ExtendNoticeissued overwrites an existing notice with values
 * from a model, and it can also delete another notice when the symbol changes. GetAll and
 * GetInvoiceTempById project stored rows into models, so callers never receive the entities
 * themselves.
 */
using System;
using System.Data.Entity.Validation;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Linq.Expressions;
using AutoMapper.QueryableExtensions;

namespace Einvoince.Service
{
    public partial class NoticeBLL : BLLBase
    {
        /// <summary>
        /// lấy chi tiết tbph gần nhất theo mẫu và khách hàng
        /// </summary>
        /// <param name="invoiceTemptId"></param>
        /// <param name="customerId"></param>
        /// <param name="branchId"></param>
        /// <returns></returns>
        public NoticeCustomerModel GetLastestNotice(int invoiceTemptId, int customerId, int branchId = 0)
        {
            // Tìm chi tiết tbph theo mẫu và khách hàng
            var query = noticeissuedDAL.GetAll().Where(e => e.IvoiceTemptId == invoiceTemptId && e.CustomerId == customerId);
            // A branchId of 0 or less means no branch filter, so notices from every branch of the
            // customer are considered.
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }

            // This is a left join on the template id, so a notice whose template row is missing is
            // still returned, with an empty TemptCode.
            var query_customerSamples = invoicetemptDAL.GetAll();
            var data = (from notice in query
                        join _customerSamples in query_customerSamples
                          on notice.IvoiceTemptId equals _customerSamples.Id into gj
                        from _customerSample in gj.DefaultIfEmpty()
                        select new NoticeCustomerModel()
                        {
                            Id = notice.Id,
                            Number = notice.Number,
                            ToNumber = notice.ToNumber,
                            FromNumber = notice.FromNumber,
                            Status = notice.Status,
                            CreateDate = notice.CreateDate,
                            CMa = notice.CMa,
                            BranchId = notice.BranchId,
                            NoticeissuedDate = notice.NoticeissuedDate,
                            IvoiceTemptId = notice.IvoiceTemptId,
                            CreateBy = notice.CreateBy,
                            CustomerLicenseId = notice.CustomerLicenseId,
                            Symbol = notice.Symbol,
                            TemptCode = _customerSample != null ? _customerSample.TemptCode : "",
                        });
            // The query is materialised separately for each status list, and only the NoticeIssued
            // and Expired statuses are ever returned. Notices with any other status are ignored.
            var listApproved = data.ToList().Where(e => e.Status == (Int32)EnumStatusNoticeissued.NoticeIssued).ToList();
            var listExpired = data.ToList().Where(e => e.Status == (Int32)EnumStatusNoticeissued.Expired).ToList();
            // Issued notices always win over expired ones, even when an expired notice has a later
            // issue date.
            if (listApproved.Count > 0)
            {
                // get theo ngày phát hành mới nhất
                var item = listApproved.Select(e =>
                {
                    // isApproved is set on the in-memory model, so the caller can tell an issued
                    // result (true) from an expired one (false).
                    e.isApproved = true; 
                    return e;
                }).Where(e => e.NoticeissuedDate == listApproved.Max(newestDate => newestDate.NoticeissuedDate)).FirstOrDefault();
                return item;
            }
            if (listExpired.Count > 0)
            {
                var item = listExpired.Select(e =>
                {
                    e.isApproved = false;
                    return e;
                }).Where(e => e.NoticeissuedDate == listExpired.Max(newestDate => newestDate.NoticeissuedDate)).FirstOrDefault();
                return item;
            }

            // Returns null when the customer has no issued or expired notice for this template.
            return null;
        }

        public void ExtendNoticeissued(NoticeCustomerModel model, int customerId, string symbol, int branchId = 0, bool isApprove = true, bool isChangeSymbol=false, int deleleId = 0)
        {
            try
            {
                // The target notice must match the customer, the symbol and model.Id together,
                // plus the branch when branchId is greater than 0. A notice that exists under
                // another symbol is therefore not found.
                var currentQuery = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId  && e.Symbol == symbol && e.Id == model.Id);
                if (branchId > 0)
                {
                    currentQuery = currentQuery.Where(e => e.BranchId == branchId);
                }
                var notice = currentQuery.FirstOrDefault();

                // This query is only defined here. It runs inside the isChangeSymbol check, where
                // it confirms that the record to delete belongs to the same customer.
                var queryDelete = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId && e.Id == deleleId);
                // This method only updates an existing notice and never inserts one. A missing
                // notice raises a BusinessException, which is then handled by the catch block
                // below.
                if (notice == null)
                {
                    // cập nhật chứ ko được insert
                    throw new BusinessException("Không tìm thấy TBPH để gia hạn");
                }
                if (isChangeSymbol && queryDelete.Any() == false)
                {
                    // cập nhật chứ ko được insert
                    throw new BusinessException("Không tìm thấy TBPH để cập nhật");
                }

                // The listed fields are copied from the model one by one. Fields not listed here,
                // such as Symbol, BranchId and IvoiceTemptId, keep their stored values.
                notice.Number = model.Number;
                notice.FromNumber = model.FromNumber;
                notice.ToNumber = model.ToNumber;
                notice.ModifiedBy = model.ModifiedBy;
                notice.ModifiedDate = Now;
                notice.SendInvoiceType = model.SendInvoiceType;
                notice.LHHoa = model.LHHoa;
                notice.LKDLieu = model.LKDLieu;
                notice.CancelReasons = model.CancelReasons;
                notice.CreateBy = model.CreateBy;
                notice.CreateDate = model.CreateDate;
                notice.MCCQT = model.MCCQT;
                notice.CMTMTTien = model.CMTMTTien;
                notice.ExcludeSign = model.ExcludeSign;
                notice.DeclarationId = model.DeclarationId;
                notice.CMa = model.CMa;
                notice.CustomerLicenseId = model.CustomerLicenseId;
                notice.ContractNumberId = model.ContractNumberId;
                // The status is taken from the model only when isApprove is false. With the
                // default of true, the stored status stays unchanged.
                if (isApprove==false)
                {
                    notice.Status = model.Status;
                }
                if(isChangeSymbol)
                {
                    // This delete is selected by deleleId alone. Ownership was checked earlier
                    // through queryDelete.
                    noticeissuedDAL.Delete(e => e.Id == deleleId);
                }
                noticeissuedDAL.Update(notice);
                // SaveChanges is called once, after both the delete and the update have been
                // issued.
                SaveChanges();
            }
            catch (Exception ex)
            {
                // Every exception is passed to CatchError, including the two BusinessExceptions
                // thrown above.
                CatchError(ex);
            }
        }

        /// <summary>
        /// lấy danh sách tbph theo khách hàng
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public IQueryable<NoticeCustomerModel> GetAll(int customerId)
        {
            // The query is returned without being executed. Callers can add filters or paging
            // before it runs against the database.
            var models = noticeissuedDAL.GetAll()
                           .Where(e => e.CustomerId == customerId)
                           .Select(e => new NoticeCustomerModel()
                           {
                               Id = e.Id,
                               IvoiceTemptId = e.IvoiceTemptId,
                               Symbol = e.Symbol,
                               ContractNumberId = e.ContractNumberId,
                               Number = e.Number,
                               FromNumber = e.FromNumber,
                               ToNumber = e.ToNumber,
                               NoticeissuedDate = e.NoticeissuedDate,
                               CustomerId = e.CustomerId,
                               Status = e.Status,
                               FileUrl = e.FileUrl,
                               TemptCode = e.tblIvoiceTempt != null ? e.tblIvoiceTempt.TemptCode : "",
                               BranchId = e.BranchId,
                               DeclarationId = e.DeclarationId,
                               CurrentNumber = e.CurrentNumber
                           });

            return models;
        }

        /// <summary>
        /// Mẫu hóa đơn theo id
        /// </summary>
        /// <param name="TemptCodeId"></param>
        /// <returns></returns>
        public InvoiceTemptModel GetInvoiceTempById(int TemptCodeId)
        {
            // Returns null when no template has this id.
            var entity = invoicetemptDAL.GetAll().Where(e => e.Id == TemptCodeId)
                .Select(a => new InvoiceTemptModel()
                 {
                     Id = a.Id,
                     CustomerID = a.CustomerID,
                     CusivoiceTemptId = a.CusivoiceTemptId,
                     TemptCode = a.TemptCode,
                     Symbol = a.Symbol,
                     type = a.type,
                     Status = a.Status,
                     CQT = a.CQT,
                     CMTMTTien = a.CMTMTTien,
                     ExcludeSign = a.ExcludeSign,
                 }).FirstOrDefault();
            return entity;
        }

    }
}
