/*
 * Changes state on issuance notices (noticeissued records) and the invoices issued under them:
 * create, copy, edit, approve, disapprove, cancel from an invoice number, roll back a
 * cancellation, and look up related customers and notices. Each write method loads the tracked
 * record through a DAL's GetAll, changes it, calls the DAL's Update, Add or Delete, and ends with
 * one SaveChanges, so all changes in a call are saved together. Status is a plain integer.
 * Cancelling moves a status-2 notice to 4 and its invoices from 2 or 4 to 7, and rolling back
 * moves the status-4 notice and its status-7 invoices back to 2. The lookups by tax code, template
 * code and symbol trim the stored values but compare them with the arguments as given.
 */
using System;
using System.Linq;
using Einvoince.Domain;
using Einvoince.DAL;
namespace Einvoince.Service
{
    public partial class NoticeBLL : BLLBase
    {
        /// <summary>
        /// Sets the notice to whatever status the caller passes. Throws BusinessException when no
        /// notice has this Id. The modified date comes from DateTime.Now rather than this.Now.
        /// </summary>
        public void DisApproveNotice(int Id, int status, string reasons = "", int modifyBy = 0)
        {
            var noticeIssue = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == Id);
            if (noticeIssue == null)
            {
                throw new BusinessException("Thông báo phát hành không tồn tại");
            }
            // An empty or null reason leaves the stored CancelReasons unchanged rather than
            // blanking it, so an earlier reason survives a later call without one.
            if (!string.IsNullOrEmpty(reasons))
            {
                noticeIssue.CancelReasons = reasons.Trim();
            }

            noticeIssue.Status = status;
            noticeIssue.ModifiedDate = DateTime.Now;
            noticeIssue.ModifiedBy = modifyBy;
            noticeissuedDAL.Update(noticeIssue);
            SaveChanges();
        }

        /// <summary>
        /// Overwrites the notice's running invoice counter with the given value (0 by default) and
        /// does no range check against FromNumber or ToNumber. Throws BusinessException when the Id
        /// is not found.
        /// </summary>
        public void UpdateCurrentNumberNotice(int Id, int currentnumber = 0)
        {
            var noticeIssue = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == Id);
            if (noticeIssue == null)
            {
                throw new BusinessException("Thông báo phát hành không tồn tại");
            }
            noticeIssue.CurrentNumber = currentnumber;
            noticeissuedDAL.Update(noticeIssue);
            SaveChanges();
        }
        /// <summary>
        ///  lấy customer từ notice 
        /// </summary>
        /// <param name="Id">id thông báo</param>
        /// <returns></returns>
        public CustomerModel GetCustomerByNoticeId(int Id = 0)
        {
            // When there is no notice, or its CustomerId is 0, the method returns null without
            // querying customers.
            var notice = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == Id);
            var customerId = notice == null ? 0 : notice.CustomerId;
            if (customerId != 0)
            {
                // The projection runs inside the query, so only the listed columns are copied into
                // the CustomerModel. FirstOrDefault still returns null when the customer row is
                // gone.
                var customer = customerDAL.GetAll().Where(e => e.Id == customerId).Select(
                    e => new CustomerModel
                   {
                       Id = e.Id,
                       Address = e.Address,
                       ContactName = e.ContactName,
                       AgencyId = e.AgencyId,
                       ContactEmail = e.ContactEmail,
                       BankNumber = e.BankNumber,
                       ContactPhone = e.ContactPhone,
                       Email = e.Email,
                       Name = e.Name,
                       Fax = e.Fax,
                       Taxcode = e.Taxcode,
                       Bank = e.Bank,
                       Status = e.Status,
                       RepName = e.RepName,
                       RepPosition = e.RepPosition,
                       PhoneNumber = e.PhoneNumber,
                       website = e.website,
                       AccBank = e.AccBank,
                       CreateBy = e.CreateBy,
                       CreateDate = e.CreateDate,
                       IsDateOfInvoice = e.IsDateOfInvoice,
                       IsKeepInvocie = e.IsKeepInvocie,
                       IsReport = e.IsReport,
                       IsServiceCheck = e.IsServiceCheck,
                       IsSMS = e.IsSMS,
                       ModifiedBy = e.ModifiedBy,
                       ModifiedDate = e.ModifiedDate
                   });
                return customer.FirstOrDefault();
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Cancels a notice from a given invoice number onward. Only a notice with this Id, the
        /// given customer and status 2 qualifies. If none matches, the method returns without
        /// saving anything.
        /// </summary>
        public void CancleNotice(int noticeId, int invoiceNo, int? customerId, int? userId)
        {
            var notice = noticeissuedDAL.GetAll().Where(e => e.Id == noticeId && e.CustomerId == customerId && e.Status == 2).FirstOrDefault();
            if (notice != null)
            {
                // Gets every invoice of the notice whose number is at or above invoiceNo. For
                // example, invoiceNo 15 takes invoices 15, 16, 17 and so on, and leaves 1 to 14
                // alone.
                var invoices = invoiceDAL.GetAll().Where(e => e.NoticeissuedId == notice.Id && e.InvoiceNumber >= invoiceNo).ToList();
                notice.Status = 4;//chuyển về trạng thái huỷ do thao tác nhầm lệch số
                notice.ModifiedBy = userId;
                notice.ModifiedDate = this.Now;
                // NumberDelete keeps the invoice number the cancellation started from.
                // RollBackTB03 and ChangeNoticeStatus reset it to 0.
                notice.NumberDelete = invoiceNo;
                noticeissuedDAL.Update(notice);
                if (invoices != null)
                    foreach (var invoice in invoices)
                    {
                        // Invoices in status 2 or 4 are kept and marked 7. The status-1 check
                        // below therefore never matches an invoice just changed here, so no
                        // invoice is both marked and deleted.
                        if (invoice.Status == 2 || invoice.Status == 4)
                        {
                            invoice.Status = 7;
                            invoice.ModifiedBy = userId;
                            invoice.ModifiedDate = this.Now;
                            invoiceDAL.Update(invoice);
                        }
                        // Status-1 invoices are removed outright, together with rows in the
                        // detail, electric, XKKVCBN, replace and adjusted tables keyed to the
                        // invoice Id. Invoices in any other status are left as they are.
                        if (invoice.Status == 1)
                        {
                            invoiceDAL.Delete(e => e.Id == invoice.Id);
                            invoiceDetailDAL.Delete(e => e.IvoiceId == invoice.Id);
                            invoiceElectricDAL.Delete(e => e.InvoiceId == invoice.Id);
                            invoiceXKKVCBNDAL.Delete(e => e.Id == invoice.Id);
                            replaceInvoiceDAL.Delete(e => e.ReplaceInvoiceId == invoice.Id);
                            adjustedInvoiceDAL.Delete(e => e.AdjustedInvoiceId == invoice.Id);
                        }
                    }
                // A single SaveChanges commits the notice status, the invoice marks and all
                // deletes together.
                this.SaveChanges();
            }

        }

        /// <summary>
        /// Marks the notice as status 2, stores the file URL and clears any cancel reason. It also
        /// sets the notice's invoice template to status 2, and one SaveChanges commits both
        /// records.
        /// </summary>
        public void ApproveNotice(int Id, int UserId, string FileUrL)
        {
            var notice = noticeissuedDAL.GetAll().Where(e => e.Id == Id).FirstOrDefault();
            notice.Status = 2;
            notice.ModifiedDate = this.Now;
            notice.ModifiedBy = UserId;
            notice.FileUrl = FileUrL;
            notice.CancelReasons = null;
            var temt = invoicetemptDAL.GetAll().FirstOrDefault(e => e.Id == notice.IvoiceTemptId);
            temt.Status = 2;
            invoicetemptDAL.Update(temt);
            noticeissuedDAL.Update(notice);
            this.SaveChanges();
        }

        /// <summary>
        /// Unlike DisApproveNotice, this always overwrites CancelReasons. Calling it without a
        /// reason stores an empty string.
        /// </summary>
        public void UpdateStatusNotice(int Id, int UserId, int Status, string reason = "")
        {
            var notice = noticeissuedDAL.GetAll().Where(e => e.Id == Id).FirstOrDefault();
            notice.Status = Status;
            notice.ModifiedDate = this.Now;
            notice.ModifiedBy = UserId;
            notice.CancelReasons = reason;
            noticeissuedDAL.Update(notice);
            this.SaveChanges();
        }
        /// <summary>
        /// trả để tiếp tục sử thông báo 3 lại tt huỷ 4
        /// </summary>
        /// <param name="taxcode"></param>
        /// <param name="kihieu"></param>
        /// <param name="mauso"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        public string RollBackTB03(string taxcode, string mauso, string kihieu, int userId, string reason = "", string bienBan = "")
        {
            // Finds the customer by tax code; the stored value is trimmed but the argument is not.
            // Then it collects the Ids of that customer's templates with the given template code,
            // and picks the first status-4 notice with the given symbol on one of them.
            var customer = customerDAL.GetAll().FirstOrDefault(e => e.Taxcode.Trim() == taxcode);
            if (customer == null)
            {
                throw new BusinessException("MST không tồn tại");
            }
            var invoicestemptids = invoicetemptDAL.GetAll().Where(e => e.TemptCode.Trim() == mauso && e.CustomerID == customer.Id).Select(e => e.Id).ToArray();
            var notic = noticeissuedDAL.GetAll().Where(e => customer.Id == e.CustomerId && invoicestemptids.Contains(e.IvoiceTemptId) && e.Symbol.Trim() == kihieu && e.Status == 4).FirstOrDefault();
            if (notic != null)
            {
                // The result starts as "<noticeId>|<oldStatus>->2", for example "15|4->2". This
                // same short string is what the method returns.
                string updateString = notic.Id + "|" + notic.Status + "->2";
                notic.Status = 2;//Status =2 chuyển từ trạng thái huỷ do lý do gì đó về trạng thái đăng ký
                notic.NumberDelete = 0;
                noticeissuedDAL.Update(notic);
                // The log entry is built before the invoice loop so each restored invoice can be
                // added to its Result. It is queued with Add only after the loop.
                LogProcess log = new LogProcess
                {
                    Date = Now,
                    Action = 1,
                    UserId = userId,
                    Reason = reason,
                    Result = updateString,
                    Document = bienBan,
                    TaxCode = taxcode,
                };
                // Only invoices in status 7 are restored to 2. Invoices deleted by CancleNotice
                // are not brought back.
                var lstinv = invoiceDAL.GetAll().Where(e => e.NoticeissuedId == notic.Id && e.Status == 7).ToList();
                foreach (var inv in lstinv)
                {
                    inv.Status = 2;
                    invoiceDAL.Update(inv);
                    // Appends one part per invoice. For example, invoices 101 and 102 turn a
                    // Result of "15|4->2" into "15|4->2;101|7->2;102|7->2".
                    log.Result += ";" + inv.Id + "|7->2";
                }
                logProcessDAL.Add(log);
                this.SaveChanges();
                return updateString;
            }
            // An empty string means no status-4 notice matched, and nothing was changed or logged.
            return string.Empty;
        }
        /// <summary>
        /// Returns true when the customer has at least one status-2 notice on a status-2 template
        /// whose trimmed type is "4" or "6". A branchId of 0 or less checks every branch; a
        /// positive one limits the check to that branch.
        /// </summary>
        public bool CheckPXNKho(int? customerId, int branchId = 0)
        {
            var sampleIds = invoicetemptDAL.GetAll().Where(e => e.CustomerID == customerId && (e.type.Trim() == "4" || e.type.Trim() == "6") && e.Status == 2).Select(e => e.Id).ToArray();
            var notice = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId && e.Status == 2 && sampleIds.Contains(e.IvoiceTemptId));
            if (branchId > 0)
            {
                notice = notice.Where(e => e.BranchId == branchId);
            }
            return notice.Any();
        }
        /// <summary>
        /// đổi trạng thái thông báo phát hành 
        /// </summary>
        /// <param name="taxcode"></param>
        /// <param name="kihieu"></param>
        /// <param name="mauso"></param>
        /// <param name="beforeStatus"></param>
        /// <param name="afterStatus"></param>
        /// <returns></returns>
        public string ChangeNoticeStatus(string taxcode, string mauso, string kihieu, int beforeStatus, int afterStatus)
        {
            var customer = customerDAL.GetAll().FirstOrDefault(e => e.Taxcode.Trim() == taxcode);
            if (customer == null)
            {
                throw new BusinessException("MST không tồn tại");
            }
            var invoicestemptids = invoicetemptDAL.GetAll().Where(e => e.TemptCode.Trim() == mauso && e.CustomerID == customer.Id).Select(e => e.Id).ToArray();
            // Counting first guards the update. More than one notice in beforeStatus for this
            // customer, template code and symbol throws, rather than changing an arbitrary one.
            // The same filter is then repeated to fetch the single match.
            var count = noticeissuedDAL.GetAll().Where(e => customer.Id == e.CustomerId && e.Status == beforeStatus && invoicestemptids.Contains(e.IvoiceTemptId) && e.Symbol.Trim() == kihieu).Count();
            if (count > 1)
                throw new BusinessException("Có quá nhiều TBPH trạng thái này không biết cập nhật cái nào");
            var notic = noticeissuedDAL.GetAll().Where(e => customer.Id == e.CustomerId && e.Status == beforeStatus && invoicestemptids.Contains(e.IvoiceTemptId) && e.Symbol.Trim() == kihieu).FirstOrDefault();
            if (notic != null)
            {
                // For example, notice 15 going from 1 to 2 returns "15|1|2".
                string updateString = notic.Id + "|" + notic.Status + "|" + afterStatus;
                // Only target statuses 2 and 1 change the record, and moving to 2 also clears
                // NumberDelete. For any other afterStatus, the notice is still updated and saved
                // unchanged, and the string still reports afterStatus.
                if (afterStatus == 2)
                {
                    notic.Status = 2;
                    notic.NumberDelete = 0;
                }
                else if (afterStatus == 1)
                {
                    notic.Status = 1;
                }
                noticeissuedDAL.Update(notic);

                this.SaveChanges();
                return updateString;
            }
            return string.Empty;
        }
        /// <summary>
        /// thêm thông báo phát hành kèm đăng ký sử dụng
        /// </summary>
        /// <param name="model"></param>
        /// <param name="CustomerId"></param>
        /// <param name="UserId"></param>
        /// <param name="BranchId"></param>
        /// <returns></returns>
        public int AddNotice(NoticeCustomerModel model, int CustomerId, int UserId, int BranchId = 0)
        {
            tblNoticeissued entity = new tblNoticeissued();
            entity.CustomerId = CustomerId;
            entity.BranchId = BranchId;
            entity.ContractNumberId = model.ContractNumberId;
            entity.CreateBy = UserId;
            entity.CreateDate = this.Now;
            entity.CurrentNumber = 0;
            entity.FromNumber = model.FromNumber;
            entity.ToNumber = model.ToNumber;
            entity.Number = model.Number;
            entity.Status = 1;
            entity.Symbol = model.Symbol;
            entity.FileUrl = model.FileUrl;
            entity.IvoiceTemptId = model.IvoiceTemptId;
            entity.NoticeissuedDate = model.NoticeissuedDate;
            // This later assignment is the one that holds. The counter starts one below the first
            // number, so with FromNumber 1 it is 0, and the next invoice number to issue is
            // FromNumber.
            entity.CurrentNumber = model.FromNumber - 1;
            entity.DeclarationId = model.DeclarationId;
            entity.SendInvoiceType = model.SendInvoiceType;
            entity.LHHoa = model.LHHoa;
            entity.LKDLieu = model.LKDLieu;
            entity.CMa = model.CMa;
            entity.MCCQT = model.MCCQT;
            entity.CMTMTTien = model.CMTMTTien;
            entity.ExcludeSign = model.ExcludeSign;
            entity.CustomerLicenseId = model.CustomerLicenseId;
            noticeissuedDAL.Add(entity);
            this.SaveChanges();
            return entity.Id;
        }
        /// <summary>
        /// cập nhật thông báo phát hành
        /// </summary>
        /// <param name="model"></param>
        /// <param name="CustomerId"></param>
        /// <param name="UserId"></param>
        /// <param name="BranchId"></param>
        public void UpdateNotice(NoticeCustomerModel model, int CustomerId, int UserId, int BranchId = 0)
        {
            try
            {
                var entity = noticeissuedDAL.GetAll().Where(e => e.Id == model.Id && e.CustomerId == CustomerId);
                if (BranchId > 0)
                {
                    entity = entity.Where(e => e.BranchId == BranchId);
                }
                var notice = entity.FirstOrDefault();
                if (notice == null)
                {
                    throw new BusinessException("Không tìm thấy thông báo phát hành");
                }
                notice.CustomerId = CustomerId;
                // BranchId is overwritten with the argument, so a call without one sets the branch
                // to 0 even if the notice had a branch.
                notice.BranchId = BranchId;
                notice.ContractNumberId = model.ContractNumberId;
                notice.ModifiedBy = UserId;
                notice.ModifiedDate = this.Now;
                notice.CurrentNumber = 0;
                notice.FromNumber = model.FromNumber;
                notice.ToNumber = model.ToNumber;
                notice.Number = model.Number;
                notice.Status = model.Status;
                notice.Symbol = model.Symbol;
                notice.FileUrl = model.FileUrl;
                notice.IvoiceTemptId = model.IvoiceTemptId;
                notice.NoticeissuedChangeId = model.NoticeissuedChangeId;
                notice.NoticeissuedDate = model.NoticeissuedDate;
                notice.NumberDelete = model.NumberDelete;
                // This assignment replaces the 0 set a few lines above, so the counter ends up as
                // model.CurrentNumber. Status, NumberDelete and CancelReasons are also taken from
                // the model.
                notice.CurrentNumber = model.CurrentNumber;
                notice.DeclarationId = model.DeclarationId;
                notice.SendInvoiceType = model.SendInvoiceType;
                notice.CancelReasons = model.CancelReasons;
                notice.LHHoa = model.LHHoa;
                notice.LKDLieu = model.LKDLieu;
                notice.CMa = model.CMa;
                notice.MCCQT = model.MCCQT;
                noticeissuedDAL.Update(notice);
                this.SaveChanges();
            }
            catch (Exception ex)
            {
                CatchError(ex);
            }
        }

        /// <summary>
        /// Returns the Id of the first notice for the customer on the template that the history
        /// record points to, or 0 when there is none. BranchId is not used.
        /// </summary>
        public int GetNoticeIdByTemptHistoryId(int historyId, int CustomerId, int BranchId = 0)
        {
            var history = historysampleDAL.GetAll().Where(e => e.Id == historyId).FirstOrDefault();
            var notice = noticeissuedDAL.GetAll().Where(e => e.IvoiceTemptId == history.Invoice_Sample_Id && e.CustomerId == CustomerId).FirstOrDefault();
            if (notice != null)
            {
                return notice.Id;
            }
            return 0;
        }

        /// <summary>
        /// Adds a copy of a notice under the given customer and branch. Unlike AddNotice, it keeps
        /// the creator, create date, status, current number, NumberDelete and OldNumber from the
        /// model instead of resetting them, and returns the new Id after SaveChanges.
        /// </summary>
        public int MoveNotice(NoticeCustomerModel model, int CustomerId, int BranchId = 0)
        {
            tblNoticeissued notice = new tblNoticeissued();
            notice.CustomerId = CustomerId;
            notice.ContractNumberId = model.ContractNumberId;
            notice.CreateBy = model.CreateBy;
            notice.CreateDate = model.CreateDate;
            notice.CurrentNumber = model.CurrentNumber;
            notice.FromNumber = model.FromNumber;
            notice.ToNumber = model.ToNumber;
            notice.Number = model.Number;
            notice.Status = model.Status;
            notice.Symbol = model.Symbol;
            notice.FileUrl = model.FileUrl;
            notice.IvoiceTemptId = model.IvoiceTemptId;
            notice.NoticeissuedDate = model.NoticeissuedDate;
            notice.BranchId = BranchId;
            notice.NumberDelete = model.NumberDelete;
            notice.NoticeissuedChangeId = model.NoticeissuedChangeId;
            notice.DeclarationId = model.DeclarationId;
            notice.SendInvoiceType = model.SendInvoiceType;
            notice.OldNumber = model.OldNumber;
            notice.CMa = model.CMa;
            notice.CancelReasons = model.CancelReasons;
            notice.CustomerLicenseId = model.CustomerLicenseId;
            noticeissuedDAL.Add(notice);
            this.SaveChanges();
            return notice.Id;

        }
    }
}
