/*
 * Records invoice replacements: it creates a replacement invoice tied to an earlier one, and it
 * adds, approves, edits and cancels the link rows that pair the two invoices. Each method reads
 * rows through invoiceDAL or replaceInvoiceDAL, filtered by Id and mostly by CustomerID. It then
 * changes status fields on the invoices and on the link row, and ends with one SaveChanges so the
 * edits persist together; UpdateReplaceInvoice is the exception and saves nothing itself. Status
 * values come from the InvoiceChange, InvoiceStatus, ReplaceStatus and InvoiceReplaceStatus enums.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Linq;
using System.Data.Entity;
using Library.Encryption;
using static Einvoince.Domain.Common;
using System.Collections.Generic;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Tạo mới hóa đơn thay thế kèm chi tiết
        /// </summary>
        /// <param name="invoice">Dữ liệu hóa đơn</param>
        /// <param name="userId">Id tài khoản thao tác</param>
        /// <param name="oldInvoiceId">Id hóa đơn bị thay thế</param>
        /// <returns></returns>
        public long AddReplaceInvoice(InvoiceModel invoice, int userId, long oldInvoiceId, int oldInvoiceNo, ReplacedInvoiceModel replaceInvoice, /** Chi tiết hóa đơn **/List<InvoiceDetailModel> details = null, bool IsServiceCheck = false)
        {
            // The entity is mapped before the change fields below are set, and afterwards only its
            // CustomerID is read, so the customer scope comes from the incoming model.
            var invoicemodel = mapper.Map<InvoiceModel, tblIvoice>(invoice);

            // These fields are set on the model, not on the mapped entity, so they reach the
            // database only through InsertInvoice below.
            invoice.IvoiceChangeId = oldInvoiceId;
            invoice.IsChange = (int)InvoiceChange.Replace; // hóa đơn thay thế
            invoice.RelatedExternalInvoiceId = null;

            // The old invoice must belong to the same customer; an Id from another customer yields
            // null and the BusinessException below, before anything is inserted.
            var oldInvoice = invoiceDAL.GetAll().Where(e => e.Id == oldInvoiceId && e.CustomerID == invoicemodel.CustomerID).FirstOrDefault();
            if (oldInvoice == null)
            {
                throw new BusinessException("Không tìm thấy hóa đơn");
            }

            // InsertInvoice receives the updated model and details, and its returned Id is used to
            // reload the new invoice so its Id, InvoiceNumber and CustomerID can fill the link
            // row.
            var newId = InsertInvoice(invoice, invoicemodel.CustomerID, userId, details);
            var newInvoice = GetInvoice(newId, invoicemodel.CustomerID);

            // Cập nhật thông tin hóa đơn
            oldInvoice.IsChange = (int)InvoiceChange.Replaced;


            // oldInvoice gets no explicit Update call, so its Replaced flag is written only if
            // SaveChanges picks up changes on the loaded entity. Each chained assignment below
            // fills the new link row and also writes the value back into replaceInvoice, so the
            // caller sees what was stored.
            tblInvoiceReplace replacedData = new tblInvoiceReplace();
            
            // Lưu thông tin bị thay thế
            replacedData.InvoiceId = replaceInvoice.InvoiceId = oldInvoiceId;
            replacedData.InvoiceNumber = replaceInvoice.InvoiceNumber = oldInvoiceNo;
            replacedData.NoticeissuedId = replaceInvoice.NoticeissuedId;
            replacedData.ReplaceNoticeissuedId = replaceInvoice.ReplaceNoticeissuedId;
            replacedData.ReplaceUrl = replaceInvoice.ReplaceUrl;

            // Lưu thông tin liên kết - lưu tại hóa đơn bị thay thế
            replacedData.CustomerID = replaceInvoice.CustomerID = newInvoice.CustomerID;

            replacedData.ReplaceInvoiceId = replaceInvoice.ReplaceInvoiceId = newInvoice.Id;
            replacedData.ReplaceInvoiceNumber = replaceInvoice.ReplaceInvoiceNumber = newInvoice.InvoiceNumber;
            replacedData.CreateBy = replaceInvoice.CreateBy = userId;
            replacedData.CreateDate = replaceInvoice.CreateDate = Now;
            // A new link always starts as Waiting; ApproveReplacedInvoice later sets the status
            // from its model.
            replacedData.Status = replaceInvoice.Status = (int)ReplaceStatus.Waiting;
            replacedData.ReplaceContent = replaceInvoice.ReplaceContent;
            replacedData.DocumentNo = replaceInvoice.DocumentNo;
            replaceInvoiceDAL.Add(replacedData);

            SaveChanges();

            // The link's Id is read only after SaveChanges, once the database has assigned it, and
            // it is handed back through replaceInvoice; the method itself returns the new
            // invoice's Id.
            replaceInvoice.Id = replacedData.Id;
            return newInvoice.Id;
        }

        /// <summary>
        /// Cập nhật thông tin bị thay thế
        /// </summary>
        /// <param name="invoiceId"></param>
        /// <param name="invoiceChangeId"></param>
        /// <param name="companyId"></param>
        public void UpdateReplaceInvoice(int invoiceId, int invoiceChangeId, int companyId)
        {
            // A missing or other-customer invoice is skipped without error, and no SaveChanges
            // runs here, so the new IvoiceChangeId is stored only when a later call saves the
            // context.
            var appInvoice = invoiceDAL.GetAll().Where(e => e.Id == invoiceId && e.CustomerID == (companyId)).FirstOrDefault();
            if (appInvoice != null)
            {
                appInvoice.IvoiceChangeId = invoiceChangeId;
            }
        }

        /// <summary>
        /// Phê duyệt hóa đơn thay thế
        /// </summary>
        /// <param name="model"></param>
        public void ApproveReplacedInvoice(ReplacedInvoiceModel model, int userID)
        {
            // update hóa đơn thay thế
            var replacedInvoice = replaceInvoiceDAL.GetAll().Where(e => e.Id == model.Id && e.CustomerID == model.CustomerID).FirstOrDefault();
            if (replacedInvoice == null)
            {
                throw new Exception("Không tìm thấy hóa đơn thay thế");
            }
            // Both invoices are looked up by Id alone; the customer check rests on the link row
            // found above.
            var invoice = invoiceDAL.GetAll().Where(e => e.Id == replacedInvoice.InvoiceId).FirstOrDefault();
            var invoiceReplace = invoiceDAL.GetAll().Where(e => e.Id == replacedInvoice.ReplaceInvoiceId).FirstOrDefault();

            // The status move happens only when the old invoice is approved or already in a
            // replace state and the new one is still ApproveDay. Example: old ApproveDay and new
            // ApproveDay become old Replaced and new ReplaceApprove; a second call then sees new
            // ReplaceApprove and leaves both invoices alone.
            if (invoice.Status == (int)InvoiceStatus.ApproveDay || invoice.Status == (int)InvoiceStatus.Replaced || invoice.Status == (int)InvoiceStatus.ReplaceApprove)
            {
                if (invoiceReplace.Status == (int)InvoiceStatus.ApproveDay)
                {
                    invoice.Status = (int)InvoiceStatus.Replaced; // hóa đơn bị thay thế
                    invoice.ChangeDate = Now;
                    invoice.ModifiedBy = userID;
                    invoiceDAL.Update(invoice);

                    invoiceReplace.Status = (int)InvoiceStatus.ReplaceApprove;
                    invoiceReplace.ChangeDate = Now;
                    invoiceReplace.ModifiedBy = userID;
                    invoiceDAL.Update(invoiceReplace);
                }
            }

            // ReplaceDate takes the new invoice's signing date when it has one, and otherwise
            // falls back to the current time.
            if (invoiceReplace.DateofSign.HasValue)
                replacedInvoice.ReplaceDate = invoiceReplace.DateofSign;
            // The link status is copied from the caller's model as is, whether or not the invoice
            // branch above ran.
            replacedInvoice.Status = model.Status;
            replacedInvoice.ModifiedBy = userID;
            if (!invoiceReplace.DateofSign.HasValue)
                replacedInvoice.ReplaceDate = Now;
            replacedInvoice.ReplaceUrl = model.ReplaceUrl;

            replaceInvoiceDAL.Update(replacedInvoice);
            SaveChanges();
        }

        /// <summary>
        /// Thêm mới thông tin thay thế
        /// </summary>
        /// <param name="model"></param>
        public int AddReplace(ReplacedInvoiceModel model)
        {
            // Every value comes from the model, including CreateDate and Status; only ModifiedDate
            // is stamped here. No invoice rows are checked or changed.
            var data = new tblInvoiceReplace();
            // field đã tồn tại
            data.InvoiceId = model.InvoiceId;
            data.NoticeissuedId = model.NoticeissuedId;
            data.InvoiceNumber = model.InvoiceNumber;
            data.ReplaceInvoiceId = model.ReplaceInvoiceId;
            data.ReplaceInvoiceNumber = model.ReplaceInvoiceNumber;
            data.ReplaceNoticeissuedId = model.ReplaceNoticeissuedId;
            data.ReplaceUrl = model.ReplaceUrl;
            data.CustomerID = model.CustomerID;
            data.CreateBy = model.CreateBy;
            data.CreateDate = model.CreateDate;
            data.Status = model.Status;
            data.ReplaceContent = model.ReplaceContent;
            data.DocumentNo = model.DocumentNo;
            data.ReplaceDate = model.ReplaceDate;
            data.DocumentNo = model.DocumentNo;

            //field mới
            data.ModifiedBy = model.ModifiedBy; 
            data.ModifiedDate = Now;

            replaceInvoiceDAL.Add(data);
            // SaveChanges runs before data.Id is read so that the generated key is filled in.
            SaveChanges();
            return data.Id;
        }

        /// <summary>
        /// Marks an approved invoice (InvoiceId) as replaced by one waiting for approval
        /// (ReplaceInvoiceId), adds a process log row, saves everything in one SaveChanges and
        /// returns the new link Id.
        /// </summary>
        public int SolveMapChange(ReplacedInvoiceModel model, int userid, string Reasons, string result,string taxcode)
        {
            // add new replace
            var newReplace = new tblInvoiceReplace();
            // field đã tồn tại
            newReplace.InvoiceId = model.InvoiceId;
            newReplace.NoticeissuedId = model.NoticeissuedId;
            newReplace.InvoiceNumber = model.InvoiceNumber;
            newReplace.ReplaceInvoiceId = model.ReplaceInvoiceId;
            newReplace.ReplaceInvoiceNumber = model.ReplaceInvoiceNumber;
            newReplace.ReplaceNoticeissuedId = model.ReplaceNoticeissuedId;
            newReplace.ReplaceUrl = model.ReplaceUrl;
            newReplace.CustomerID = model.CustomerID;
            newReplace.CreateBy = model.CreateBy;
            // Unlike AddReplace, CreateDate is stamped with the current time instead of being
            // taken from the model.
            newReplace.CreateDate = Now;
            newReplace.Status = model.Status;
            newReplace.ReplaceContent = model.ReplaceContent;
            newReplace.DocumentNo = model.DocumentNo;
            newReplace.ReplaceDate = model.ReplaceDate;
            newReplace.DocumentNo = model.DocumentNo;

            // The link row is added before validation; if the check below throws, this call never
            // reaches SaveChanges.
            replaceInvoiceDAL.Add(newReplace);
            // change status invoice with change and replace
            var lstInvoice = invoiceDAL.GetAll().Where(e => (e.Id == newReplace.InvoiceId || e.Id == newReplace.ReplaceInvoiceId) && e.CustomerID == newReplace.CustomerID).ToList();
            var change = lstInvoice.FirstOrDefault(e => e.Id == newReplace.InvoiceId);
            var replace = lstInvoice.FirstOrDefault(e => e.Id == newReplace.ReplaceInvoiceId);
            // The old invoice must be ApproveDay and the new one WaitApproveDay; a missing invoice
            // or any other status combination throws.
            if (change == null || replace == null || change.Status != (int)InvoiceStatus.ApproveDay || replace.Status != (int)InvoiceStatus.WaitApproveDay)
            {
                throw new BusinessException("Hóa đơn không hợp lệ");
            }
            change.IsChange = (int)InvoiceChange.Replaced;
            replace.IsChange = (int)InvoiceChange.Replace;
            // The new invoice points back at the old one through IvoiceChangeId, the same link
            // that AddReplaceInvoice sets.
            replace.IvoiceChangeId = change.Id;

            invoiceDAL.Update(change);
            invoiceDAL.Update(replace);
            // Tạo lịch sử thao tác
            var log = new LogProcess()
            {
                UserId = userid,
                Action = (int)LogTypeCode.ConvertMonth,
                Reason = Reasons,
                Result = result,
                Date = Now,
                TaxCode = taxcode,
            };
            // The log row is saved in the same SaveChanges as the link and invoice updates.
            logProcessDAL.Add(log);
            SaveChanges();

            return newReplace.Id;
        }

        /// <summary>
        /// Cập nhật thông tin hóa đơn
        /// </summary>
        /// <param name="model"></param>
        public void UpdateReplaced(ReplacedInvoiceModel model,int status=0)
        {
            // The link row must match both Id and CustomerID; otherwise a plain Exception is
            // thrown.
            var data = replaceInvoiceDAL.GetAll().Where(e => e.Id == model.Id && e.CustomerID == model.CustomerID).FirstOrDefault();
            if (data == null)
            {
                throw new Exception("Không tìm thấy hóa đơn thay thế");
            }
            data.DocumentNo = model.DocumentNo;
            data.ReplaceUrl = model.ReplaceUrl;
            data.ReplaceContent = model.ReplaceContent;

            data.ModifiedBy = model.ModifiedBy;
            data.ModifiedDate = Now;
            // The default status of 0 keeps the stored status, so such a call changes only
            // DocumentNo, ReplaceUrl, ReplaceContent and the modify stamps; any positive value
            // overwrites Status.
            if (status > 0)
                data.Status = status;
            replaceInvoiceDAL.Update(data);
            SaveChanges();
        }

        /// <summary>
        /// Xóa bỏ thông tin liên kết
        /// </summary>
        /// <param name="ReplacedId"></param>
        /// <param name="InvoiceId"></param>
        /// <param name="CustomerId"></param>
        public void RemoveReplacedLink(int ReplacedId, long? InvoiceId, long? CustomerId,string Email ="",string content="")
        {
            // Both the link and the invoice given by InvoiceId must belong to CustomerId; if
            // either is missing, the method throws before anything changes.
            var replacedInvoice = replaceInvoiceDAL.GetAll().Where(e => e.Id == ReplacedId && e.CustomerID == CustomerId).FirstOrDefault();
            var invoice = invoiceDAL.GetAll().Where(e => e.Id == InvoiceId && e.CustomerID == CustomerId).FirstOrDefault();
            if (replacedInvoice == null || invoice == null)
            {
                throw new BusinessException("Không tìm thấy liên kết");
            }
            
            replacedInvoice.Status = (int)InvoiceReplaceStatus.Canceled; // huỷ bỏ thông tin
            // A blank Email or content leaves the stored values untouched.
            if (!string.IsNullOrWhiteSpace(Email))
                invoice.Email = Email;
            if (!string.IsNullOrWhiteSpace(content))
                invoice.ContentInvoiceDelete = content;
            // The invoice named by InvoiceId is abolished, while the row named by the link's own
            // InvoiceId is reset below.
            invoice.Status = (int)InvoiceStatus.Abolished;
            invoice.CancleDate = Now;

            // This row is found by the link's InvoiceId alone, then returned to ApproveDay with
            // IsChange and ChangeDate cleared, which undoes its Replaced marking.
            var data = invoiceDAL.GetAll().Where(e => e.Id == replacedInvoice.InvoiceId).FirstOrDefault();
            data.Status = (int)InvoiceStatus.ApproveDay; // duyệt ngày
            data.IsChange = null;
            data.ChangeDate = null;
            replaceInvoiceDAL.Update(replacedInvoice);
            invoiceDAL.Update(invoice);
            invoiceDAL.Update(data);
            // The cancelled link, the abolished invoice and the restored invoice are written in
            // one SaveChanges.
            SaveChanges();
        }
    }
}
