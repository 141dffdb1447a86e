/*
 * Manages issued-notice records for customers, each with a template, a symbol, a running current
 * number, a status and an optional branch. GetNotices returns a deferred query that left-joins
 * each notice to its branch, so the caller can filter further before it runs. AddNotice and the
 * status and branch updates stamp the user and the base class's Now. The methods ending in
 * ExternalNotice instead copy every field, audit fields included, straight from the model. Every
 * write saves immediately.
 */
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.DAL.Infrastructure;
using Newtonsoft.Json;

namespace Einvoince.Service
{
    public class ExternalNoticeBLL : BLLBase
    {
        /// <summary>
        /// Both DALs are built on the same DatabaseFactory, and GetNotices relies on this to join
        /// their two queries.
        /// </summary>
        private IExternalNoticeissuedDAL externalNoticeissuedDAL;
        private ItblBranchDAL BranchDAL;
        public ExternalNoticeBLL(string connectionString = "")
            : base(connectionString)
        {
            externalNoticeissuedDAL = new ExternalNoticeissuedDAL(DatabaseFactory);
            BranchDAL = new tblBranchDAL(DatabaseFactory);
        }

        #region Các phương thức
        public IQueryable<ExternalNoticeModel> GetNotices(int customerId, int BranchId = 0)
        {
            var data = externalNoticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId);
            // A BranchId of 0 or below means no branch filter, so notices of every branch, and
            // notices with no branch, are included.
            if (BranchId > 0)
            {
                data = data.Where(e => e.BranchId == BranchId);
            }

            // A left outer join: a notice whose BranchId matches no branch row, such as one added
            // with the default BranchId 0, is still returned. Its branch tax code and name are
            // empty strings rather than null.
            return (from e in data
                    join _branche in BranchDAL.GetAll()
                    on e.BranchId equals _branche.Id into _branches
                    from _branch in _branches.DefaultIfEmpty()
                    select new ExternalNoticeModel
                    {
                        Id = e.Id,
                        Tempt = e.Tempt,
                        Symbol = e.Symbol,
                        CurrentNumber = e.CurrentNumber,
                        CustomerId = e.CustomerId,
                        Status = e.Status,
                        CreateBy = e.CreateBy,
                        CreateDate = e.CreateDate,
                        ModifiedBy = e.ModifiedBy,
                        ModifiedDate = e.ModifiedDate,
                        BranchId = e.BranchId,
                        BranchTaxcode = _branch == null ? string.Empty : _branch.Taxcode,
                        BranchName = _branch == null ? string.Empty : _branch.Name
                    });
        }

        public void UpdateCurrentNumberNotice(int Id, int currentnumber = 0)
        {
            // A missing notice raises a BusinessException; ModifiedDate and ModifiedBy are left
            // unchanged by this update.
            var notice = externalNoticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == Id);
            if (notice == null)
            {
                throw new BusinessException("Thông báo phát hành không tồn tại");
            }
            // The value replaces the stored number outright, with no comparison to the old one;
            // calling with the default resets the counter to 0.
            notice.CurrentNumber = currentnumber;
            externalNoticeissuedDAL.Update(notice);
            SaveChanges();
        }

        public void UpdateStatusNotice(int Id, int UserId, int Status)
        {
            // Status is stored as a plain int; GetAllSymbolByIvoiceTemptId later lists only
            // notices with one of the three signed EReleaseStatus values.
            var notice = externalNoticeissuedDAL.GetAll().Where(e => e.Id == Id).FirstOrDefault();
            notice.Status = Status;
            notice.ModifiedDate = Now;
            notice.ModifiedBy = UserId;
            externalNoticeissuedDAL.Update(notice);
            SaveChanges();
        }

        public void UpdateBranchNotice(int Id, int UserId, int BranchId)
        {
            // Setting BranchId to 0 detaches the notice from any branch; GetNotices then shows it
            // with empty branch fields.
            var notice = externalNoticeissuedDAL.GetAll().Where(e => e.Id == Id).FirstOrDefault();
            notice.BranchId = BranchId;
            notice.ModifiedDate = Now;
            notice.ModifiedBy = UserId;
            externalNoticeissuedDAL.Update(notice);
            SaveChanges();
        }
        /// <summary>
        /// Phương thức thêm thông tin thông báo phát hành
        /// </summary>
        /// <param name="model">Thông tin thông báo phát hành</param>
        /// <returns>Mã thông báo phát hành</returns>
        public int AddNotice(ExternalNoticeModel model,int CustomerId,int UserId, int BranchId = 0)
        {
            // A new notice always starts at CurrentNumber 0 and Status 1. The model supplies only
            // Tempt and Symbol; customer, branch and creator come from the parameters, and the
            // creation time comes from Now.
            var notice = new ExternalNoticeissued();
            notice.CustomerId = CustomerId;
            notice.BranchId = BranchId;
            notice.CreateBy = UserId;
            notice.CreateDate = Now;
            notice.CurrentNumber = 0;
            notice.Status = 1;
            notice.Tempt = model.Tempt;
            notice.Symbol = model.Symbol;
            externalNoticeissuedDAL.Add(notice);
            SaveChanges();
            // The Id is filled in by SaveChanges, so it is read only after the save.
            return notice.Id;
        }

        /// <summary>
        /// Phương thức thêm thông tin thông báo phát hành cho đồng bộ
        /// </summary>
        /// <param name="model">Thông tin thông báo phát hành</param>
        /// <returns>Mã thông báo phát hành</returns>
        public int AddExternalNotice(ExternalNoticeModel model)
        {
            // Unlike AddNotice, nothing is defaulted: status, current number and the create and
            // modify stamps are taken from the model as given, so the record mirrors its
            // synchronisation source.
            var notice = new ExternalNoticeissued();
            notice.CustomerId = model.CustomerId;
            notice.BranchId = model.BranchId;          
            notice.CurrentNumber = model.CurrentNumber;
            notice.Status = model.Status;
            notice.Tempt = model.Tempt;
            notice.Symbol = model.Symbol;
            notice.CreateBy = model.CreateBy;
            notice.CreateDate = model.CreateDate;
            notice.ModifiedDate = model.ModifiedDate;
            notice.ModifiedBy = model.ModifiedBy;
            externalNoticeissuedDAL.Add(notice);
            SaveChanges();
            return notice.Id;
        }

        /// <summary>
        /// Phương thức sửa thông báo phát hành cho đồng bộ
        /// </summary>
        /// <param name="model">Thông tin thông báo phát hành</param>
        /// <returns>Mã thông báo phát hành</returns>
        public int UpdateExternalNotice(ExternalNoticeModel model)
        {
            // Every column, including CreateBy and CreateDate, is overwritten from the model; the
            // returned value is the model's own Id.
            var notice = externalNoticeissuedDAL.GetAll().Where(e => e.Id == model.Id).FirstOrDefault();
            notice.CustomerId = model.CustomerId;
            notice.BranchId = model.BranchId;
            notice.CurrentNumber = model.CurrentNumber;
            notice.Status = model.Status;
            notice.Tempt = model.Tempt;
            notice.Symbol = model.Symbol;
            notice.CreateBy = model.CreateBy;
            notice.CreateDate = model.CreateDate;
            notice.ModifiedDate = model.ModifiedDate;
            notice.ModifiedBy = model.ModifiedBy;
            externalNoticeissuedDAL.Update(notice);
            SaveChanges();
            return notice.Id;
        }

        /// <summary>
        /// Phương thức xóa thông báo phát hành cho đồng bộ
        /// </summary>
        /// <param name="Id">Mã thông báo phát hành</param>
        /// <returns>Luôn trả về 0</returns>
        public int DeleteExternalNotice(int Id)
        {
            // The row is removed from the table rather than marked through its status.
            var notice = externalNoticeissuedDAL.GetAll().Where(e => e.Id == Id).FirstOrDefault();
            externalNoticeissuedDAL.Delete(notice);
            SaveChanges();
            return 0;
        }

        #endregion
        /// <summary>
        /// Phương thức lấy thông tin thông báo phát hành theo id
        /// </summary>
        /// <param name="Id">Mã thông báo phát hành</param>
        /// <returns>Thông báo phát hành</returns>
        public ExternalNoticeModel GetNoticeById(int Id)
        {
            // Returns null when no notice has this Id; unlike GetNotices, the branch tax code and
            // name are not filled.
            return externalNoticeissuedDAL.GetAll().Where(e => e.Id == Id)
                .Select(e => new ExternalNoticeModel
                {
                    Id = e.Id,
                    Tempt = e.Tempt,
                    Symbol = e.Symbol,
                    CurrentNumber = e.CurrentNumber,
                    CustomerId = e.CustomerId,
                    Status = e.Status,
                    CreateBy = e.CreateBy,
                    CreateDate = e.CreateDate,
                    ModifiedBy = e.ModifiedBy,
                    ModifiedDate = e.ModifiedDate,
                    BranchId = e.BranchId
                })
                .FirstOrDefault();
        }

        public List<ExternalNoticeModel> GetAllSymbolByIvoiceTemptId(int CustomerId, int BranchId = 0)
        {
            // Only notices with one of the three signed EReleaseStatus values are listed. With
            // BranchId 0 or below, signed notices of every branch are included.
            var datasrc = externalNoticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerId && (e.Status == (int)EReleaseStatus.Sign || e.Status == (int)EReleaseStatus.SignFoxPro || e.Status == (int)EReleaseStatus.SignBkav));
            if (BranchId > 0)
            {
                datasrc = datasrc.Where(e => e.BranchId == BranchId);
            }
            // ToList runs the query here, so unlike GetNotices the caller gets a finished list,
            // without branch names.
            return datasrc.Select(e => new ExternalNoticeModel
            {
                Id = e.Id,
                Tempt = e.Tempt,
                Symbol = e.Symbol,
                CurrentNumber = e.CurrentNumber,
                CustomerId = e.CustomerId,
                Status = e.Status,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                BranchId = e.BranchId
            }).ToList();
        }


    }
}
