/*
 * Creates and approves adjustment and replacement records for personal income tax documents. Each
 * record pairs an existing document with a newly created one through a link row.
 * AddAdjustedPersonalIncomeTax and AddChangedPersonalIncomeTax validate and map the incoming
 * model, stamp the new document from the approved issuance notice and its template, and flag the
 * old document. They then save twice, so the new document's generated Id exists before the link
 * row that points at it is added. The Update methods edit a link row's fields and status; the
 * Approve methods move both documents' statuses and copy the new document's number into the link
 * row.
 */
using Einvoince.DAL;
using System;
using Einvoince.Domain;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;
using Library;
using System.Data.Entity.Validation;
using Library.Encryption;
using AutoMapper;
using log4net;
using System.Data;
using Newtonsoft.Json;

namespace Einvoince.Service
{
    public partial class PersonalIncomeTaxBLL : BLLBase
    {
        /// <summary>
        /// Approves an adjustment link. The linked old and new documents change status only when
        /// the old one is Released or Adjusted and the new one is Released; otherwise only the link
        /// row is updated. Everything is written by the single SaveChanges at the end.
        /// </summary>
        public void ApproveAdjustedPersonalIncomeTax(AdjustedDocumentModel model, int userID)
        {
            // Matching on CustomerID as well as Id keeps a caller from reaching another customer's
            // link row by Id alone.
            var adjustPersonalIncomeTax = adjustedPITDocumentDAL.GetAll()
                .Where(e => e.Id == model.Id && e.CustomerID == model.CustomerID).FirstOrDefault();

            if (adjustPersonalIncomeTax == null)
            {
                throw new BusinessException("Không tìm thấy chứng từ điều chỉnh");
            }

            // Both documents are found through the Ids stored on the link row, not through the
            // model.
            var oldPersonalIncomeTax = personalIncomeDAL.GetAll().Where(e => e.Id == adjustPersonalIncomeTax.PersonalIncomeTaxId).FirstOrDefault();
            var newPersonalIncomeTax = personalIncomeDAL.GetAll().Where(e => e.Id == adjustPersonalIncomeTax.AdjustedPITId).FirstOrDefault();

            // For example, old = Released and new = Released gives old → Adjusted and new →
            // Adjusting. Old = Released and new = New leaves both documents untouched.
            if (oldPersonalIncomeTax.Status == (int)InvoiceStatus.Released
                || oldPersonalIncomeTax.Status == (int)InvoiceStatus.Adjusted)
            {
                if (newPersonalIncomeTax.Status == (int)InvoiceStatus.Released)
                {
                    oldPersonalIncomeTax.Status = (int)InvoiceStatus.Adjusted;
                    oldPersonalIncomeTax.AdjustedDate = Now;
                    oldPersonalIncomeTax.ModifiedBy = userID;

                    newPersonalIncomeTax.Status = (int)InvoiceStatus.Adjusting;
                    newPersonalIncomeTax.AdjustedDate = Now;
                    newPersonalIncomeTax.ModifiedBy = userID;

                    personalIncomeDAL.Update(oldPersonalIncomeTax);
                    personalIncomeDAL.Update(newPersonalIncomeTax);
                }
            }

            if (newPersonalIncomeTax.DateStatusDK != null)
            {
                adjustPersonalIncomeTax.AdjustedDate = newPersonalIncomeTax.DateStatusDK;
            }

            // A new document that has not yet been given a number (SCTu null) is recorded as
            // number 0.
            adjustPersonalIncomeTax.AdjustedDocNumber = newPersonalIncomeTax.SCTu ?? 0;

            // The link status comes from the caller's model, not from the document statuses set
            // above.
            adjustPersonalIncomeTax.Status = model.Status;
            adjustPersonalIncomeTax.AdjustedDate = Now;
            adjustPersonalIncomeTax.AdjustedUrl = model.AdjustedUrl;
            adjustPersonalIncomeTax.ModifiedBy = userID;
            adjustedPITDocumentDAL.Update(adjustPersonalIncomeTax);
            // One SaveChanges persists the document updates and the link update together.
            SaveChanges();
        }

        /// <summary>
        /// Approves a replacement link. The old document must be Released, Changing or
        /// HasBeenAdjusted, and the new one Released. Then the old document becomes Changing and
        /// the new one HasBeenAdjusted.
        /// </summary>
        public void ApproveReplacedPersonalIncomeTax(ReplacedDocumentModel model, int userID)
        {
            var replacedPersonalIncomeTax = tblReplacedPITDocumentDAL.GetAll()
                .Where(e => e.Id == model.Id && e.CustomerID == model.CustomerID).FirstOrDefault();

            if (replacedPersonalIncomeTax == null)
            {
                // This throws Exception, not BusinessException as the adjusted variant does, so a
                // handler that catches only BusinessException will not catch it here.
                throw new Exception("Không tìm thấy chứng từ thay thế");
            }

            var oldPersonalIncomeTax = personalIncomeDAL.GetAll().Where(e => e.Id == replacedPersonalIncomeTax.PersonalIncomeTaxId).FirstOrDefault();
            var newPersonalIncomeTax = personalIncomeDAL.GetAll().Where(e => e.Id == replacedPersonalIncomeTax.ReplacePITId).FirstOrDefault();

            if (oldPersonalIncomeTax.Status == (int)InvoiceStatus.Released
                || oldPersonalIncomeTax.Status == (int)InvoiceStatus.Changing
                || oldPersonalIncomeTax.Status == (int)InvoiceStatus.HasBeenAdjusted)
            {
                if (newPersonalIncomeTax.Status == (int)InvoiceStatus.Released)
                {
                    oldPersonalIncomeTax.Status = (int)InvoiceStatus.Changing;
                    oldPersonalIncomeTax.ChangedDate = Now;
                    oldPersonalIncomeTax.ModifiedBy = userID;

                    personalIncomeDAL.Update(oldPersonalIncomeTax);

                    newPersonalIncomeTax.Status = (int)InvoiceStatus.HasBeenAdjusted;
                    newPersonalIncomeTax.ChangedDate = Now;
                    newPersonalIncomeTax.ModifiedBy = userID;

                    personalIncomeDAL.Update(newPersonalIncomeTax);
                }
            }

            if (newPersonalIncomeTax.DateStatusDK != null)
            {
                replacedPersonalIncomeTax.ReplaceDate = newPersonalIncomeTax.DateStatusDK;
            }

            // Unlike the adjusted variant, SCTu is copied without a default, so a null number
            // stays null.
            replacedPersonalIncomeTax.ReplaceDocNumber = newPersonalIncomeTax.SCTu;

            replacedPersonalIncomeTax.Status = model.Status;
            replacedPersonalIncomeTax.ReplaceDate = Now;
            replacedPersonalIncomeTax.ReplaceUrl = model.ReplaceUrl;
            replacedPersonalIncomeTax.ModifiedBy = userID;
            tblReplacedPITDocumentDAL.Update(replacedPersonalIncomeTax);
            // All document and link updates are persisted in this one call.
            SaveChanges();
        }

        /// <summary>
        /// Creates the adjusting document for the document oldPITId and the link row between them,
        /// and returns the new document's Id. The link's generated Id is also written back into
        /// adjustOldPIT.Id, so the caller sees it through the same object.
        /// </summary>
        public long AddAdjustedPersonalIncomeTax(PersonalIncomeTaxModel model, int userId, long oldPITId, int oldDocumentNumber, AdjustedDocumentModel adjustOldPIT, bool IsServiceCheck = false)
        {
            //validate model 
            ValidatePITDocument(model, model.CustomerId ?? 0, true);

            // Validation runs first, so an invalid model throws before anything is mapped or
            // added.
            var adjustPersonalIncomeTax = MappingPersonalIncomeTax(model);

            // Only a notice in Approve status is accepted; any other status is treated as not
            // found.
            var notice = personIncomeTaxNoticeIssuedDAL.GetAll().Where(e => e.Id == model.NoticeissuedId && e.Status == (int)NoticeIssueStatus.Approve).FirstOrDefault();
            if (notice == null)
            {
                throw new BusinessException("Không tìm thấy thông báo phát hành");
            }

            adjustPersonalIncomeTax.CustomerId = model.CustomerId;
            adjustPersonalIncomeTax.NoticeissuedId = model.NoticeissuedId;

            //Pass Id PIT old
            adjustPersonalIncomeTax.PITAdjustedId = oldPITId;

            // IsAdjusted = Adjust marks this row as the adjusting document, while the old row gets
            // IsAdjusting below. GetLastAdjustedPersonalIncomeTax relies on this flag and on
            // StatusHD = New.
            adjustPersonalIncomeTax.IsAdjusted = (int)IsAdjustInvoice.Adjust;
            // Captured once, so the new and old documents get the same AdjustedDate. The other
            // timestamps read Now separately.
            var now = Now;
            adjustPersonalIncomeTax.AdjustedDate = now;
            adjustPersonalIncomeTax.Status = 1;
            adjustPersonalIncomeTax.StatusHD = (int)PlainInvoiceStatus.New;
            adjustPersonalIncomeTax.NLap = Now;
            // A new document starts with number 0; ApproveAdjustedPersonalIncomeTax later copies
            // the real SCTu into the link row.
            adjustPersonalIncomeTax.SCTu = 0;

            // The issuing organisation's details are taken from the template the notice points to,
            // filtered by the same customer, rather than from the model.
            var personalIncomeTaxTempt = personalIncomeTaxTemptDAL.GetAll()
                .FirstOrDefault(e => e.Id == notice.PersonalIncomeTaxTemptId && e.CustomerID == model.CustomerId);
            var cusDocumentTempt = tblCusDocumentTemptDAL.GetById(personalIncomeTaxTempt.CusDocumentTemptId ?? 0);

            adjustPersonalIncomeTax.CusDocTemptCode = cusDocumentTempt.Code;
            adjustPersonalIncomeTax.TCMST = personalIncomeTaxTempt.Taxcode;
            adjustPersonalIncomeTax.TCTen = personalIncomeTaxTempt.Name;
            adjustPersonalIncomeTax.TCDChi = personalIncomeTaxTempt.Address;
            adjustPersonalIncomeTax.TCSDThoai = personalIncomeTaxTempt.PhoneNumber;

            adjustPersonalIncomeTax.CreateBy = userId;
            adjustPersonalIncomeTax.CreateDate = Now;

            // Add only stages the row. Its Id is not available until the SaveChanges below.
            personalIncomeDAL.Add(adjustPersonalIncomeTax);

            var oldPersonalIncomeTax = personalIncomeDAL.GetAll()
                .Where(e => e.Id == oldPITId).FirstOrDefault();

            // The old document is only flagged here; its Status is left for
            // ApproveAdjustedPersonalIncomeTax to change.
            oldPersonalIncomeTax.IsAdjusted = (int)IsAdjustInvoice.IsAdjusting;
            oldPersonalIncomeTax.AdjustedDate = now;

            personalIncomeDAL.Update(oldPersonalIncomeTax);
            // This first save is what makes adjustPersonalIncomeTax.Id available to the link row
            // built next. Moving it below the link creation would store an unset AdjustedPITId.
            SaveChanges();

            // The link row starts as Draft and takes its descriptive fields from adjustOldPIT. The
            // Id fields come from the saved documents.
            var adjustedDocument = new tblAdjustedPITDocument();
            adjustedDocument.PersonalIncomeTaxId = oldPITId;
            adjustedDocument.NoticeIssuedId = adjustOldPIT.NoticeIssuedId;
            // The old document's number is recorded at creation time, with 0 when it has none.
            adjustedDocument.DocumentNumber = oldPersonalIncomeTax.SCTu ?? 0;
            adjustedDocument.AdjustedPITId = adjustPersonalIncomeTax.Id;
            adjustedDocument.AdjustedNoticeId = adjustPersonalIncomeTax.NoticeissuedId ?? 0;
            adjustedDocument.AdjustedUrl = adjustOldPIT.AdjustedUrl;
            adjustedDocument.CustomerID = adjustPersonalIncomeTax.CustomerId ?? 0;
            adjustedDocument.Status = (int)DocumentStatus.Draft;
            adjustedDocument.AdjustedContent = adjustOldPIT.AdjustedContent;
            adjustedDocument.Type = adjustOldPIT.Type;
            adjustedDocument.DocumentNo = adjustOldPIT.DocumentNo;
            adjustedDocument.BeforeAdjust = adjustOldPIT.BeforeAdjust;
            adjustedDocument.AfterAdjust = adjustOldPIT.AfterAdjust;
            adjustedDocument.CreateBy = userId;
            adjustedDocument.CreateDate = Now;
            adjustedPITDocumentDAL.Add(adjustedDocument);
            // The second save generates the link row's Id that is passed back through
            // adjustOldPIT.
            SaveChanges();

            adjustOldPIT.Id = adjustedDocument.Id;

            return adjustPersonalIncomeTax.Id;
        }

        /// <summary>
        /// The same flow as AddAdjustedPersonalIncomeTax, but for replacement. The model passed as
        /// oldPIT supplies the new document's data, and the link row goes into the
        /// replaced-document table.
        /// </summary>
        public long AddChangedPersonalIncomeTax(PersonalIncomeTaxModel oldPIT, int userId, long oldPITId, int oldDocumentNumber, ReplacedDocumentModel replaceOldPIT, bool IsServiceCheck = false)

        {
            // Mapping happens before validation here, so the notice lookup below uses the mapped
            // NoticeissuedId.
            var newPIT = MappingPersonalIncomeTax(oldPIT);

            //validate new personal income tax
            ValidatePITDocument(oldPIT, oldPIT.CustomerId ?? 0, true);

            var notice = personIncomeTaxNoticeIssuedDAL.GetAll().Where(e => e.Id == newPIT.NoticeissuedId && e.Status == (int)NoticeIssueStatus.Approve).FirstOrDefault();
            if (notice == null)
            {
                throw new BusinessException("Không tìm thấy thông báo phát hành");
            }

            newPIT.CustomerId = oldPIT.CustomerId;
            newPIT.NoticeissuedId = notice.Id;

            // PITChangeId links the new document back to the document it replaces, as
            // PITAdjustedId does for adjustments.
            newPIT.PITChangeId = oldPITId;

            // IsChange = Change on the new row pairs with IsChanging on the old row set below.
            newPIT.IsChange = (int)IsChangeInvoice.Change;
            var now = Now;
            newPIT.ChangedDate = now;
            newPIT.Status = 1;
            newPIT.StatusHD = (int)PlainInvoiceStatus.New;
            newPIT.NLap = Now;
            newPIT.SCTu = 0;

            var personalIncomeTaxTempt = personalIncomeTaxTemptDAL.GetAll()
                .FirstOrDefault(e => e.Id == notice.PersonalIncomeTaxTemptId && e.CustomerID == newPIT.CustomerId);
            var cusDocumentTempt = tblCusDocumentTemptDAL.GetById(personalIncomeTaxTempt.CusDocumentTemptId ?? 0);

            newPIT.CusDocTemptCode = cusDocumentTempt.Code;
            newPIT.TCMST = personalIncomeTaxTempt.Taxcode;
            newPIT.TCTen = personalIncomeTaxTempt.Name;
            newPIT.TCDChi = personalIncomeTaxTempt.Address;
            newPIT.TCSDThoai = personalIncomeTaxTempt.PhoneNumber;

            // These period and amount fields are copied from the model explicitly after mapping,
            // so they hold the model's values whatever the mapping produced.
            newPIT.Nam = oldPIT.Nam;
            newPIT.Thangs = oldPIT.Thangs;
            newPIT.TKTNhap = oldPIT.TKTNhap;
            newPIT.BHiemBatBuoc = oldPIT.BHiemBatBuoc;
            newPIT.TTNCThue = oldPIT.TTNCThue;
            newPIT.TTNTThue = oldPIT.TTNTThue;
            newPIT.SThue = oldPIT.SThue;
            newPIT.STNCDNhan = oldPIT.STNCDNhan;

            newPIT.CreateBy = userId;
            newPIT.CreateDate = Now;

            personalIncomeDAL.Add(newPIT);

            var oldPersonalIncomeTax = personalIncomeDAL.GetAll().Where(e => e.Id == oldPITId).FirstOrDefault();

            oldPersonalIncomeTax.IsChange = (int)IsChangeInvoice.IsChanging;
            oldPersonalIncomeTax.ChangedDate = now;

            personalIncomeDAL.Update(oldPersonalIncomeTax);
            // This save assigns newPIT.Id before the replacement link row refers to it.
            SaveChanges();

            var replaceDocument = new tblReplacedPITDocument();
            replaceDocument.PersonalIncomeTaxId = oldPITId;
            // The link row's NoticeIssuedId comes from the stored old document, with 0 when it is
            // null. The adjusted variant takes it from the caller's model instead.
            replaceDocument.NoticeIssuedId = oldPersonalIncomeTax.NoticeissuedId ?? 0;
            replaceDocument.DocumentNumber = oldPersonalIncomeTax.SCTu ?? 0;
            replaceDocument.ReplacePITId = newPIT.Id;
            replaceDocument.ReplaceNoticeissuedId = newPIT.NoticeissuedId;
            replaceDocument.ReplaceUrl = replaceOldPIT.ReplaceUrl;
            replaceDocument.CustomerID = newPIT.CustomerId ?? 0;
            replaceDocument.Status = (int)DocumentStatus.Draft;
            replaceDocument.ReplaceContent = replaceOldPIT.ReplaceContent;
            replaceDocument.Type = replaceOldPIT.Type;
            replaceDocument.DocumentNo = replaceOldPIT.DocumentNo;
            replaceDocument.CreateBy = userId;
            replaceDocument.CreateDate = Now;
            tblReplacedPITDocumentDAL.Add(replaceDocument);
            // This second save produces the link Id written back into replaceOldPIT.
            SaveChanges();

            replaceOldPIT.Id = replaceDocument.Id;

            return newPIT.Id;
        }

        /// <summary>
        /// Edits an adjustment link row. Content fields and status change only when the row already
        /// points to an adjusting document and notice (both Ids &gt; 0). The modified stamp is
        /// written in every case.
        /// </summary>
        public void UpdateAdjustedPersonalIncomeTax(AdjustedDocumentModel model, int userId, int status = 0, string email = "")
        {
            // A missing row is not checked for, so the property access below throws
            // NullReferenceException when no row matches.
            var adjustedPITDocument = adjustedPITDocumentDAL.GetAll().Where(e => e.CustomerID == model.CustomerID && e.Id == model.Id).FirstOrDefault();

            if (adjustedPITDocument.AdjustedPITId > 0 && adjustedPITDocument.AdjustedNoticeId > 0)
            {
                // Each field is overwritten only by a non-empty value. IsNullOrEmpty is used here,
                // so a whitespace-only string such as " " does overwrite, which the replaced
                // variant does not allow.
                if (!string.IsNullOrEmpty(model.DocumentNo))
                {
                    adjustedPITDocument.DocumentNo = model.DocumentNo;
                }
                if (!string.IsNullOrEmpty(model.AdjustedUrl))
                {
                    adjustedPITDocument.AdjustedUrl = model.AdjustedUrl;
                }
                if (!string.IsNullOrEmpty(model.AdjustedContent))
                {
                    adjustedPITDocument.AdjustedContent = model.AdjustedContent;
                }
                if (!string.IsNullOrEmpty(model.BeforeAdjust))
                {
                    adjustedPITDocument.BeforeAdjust = model.BeforeAdjust;
                }
                if (!string.IsNullOrEmpty(model.AfterAdjust))
                {
                    adjustedPITDocument.AfterAdjust = model.AfterAdjust;
                }
                // The status is applied unconditionally inside the guard, so a call that leaves
                // status at its default sets the link status to 0.
                adjustedPITDocument.Status = status;
            }
            adjustedPITDocument.ModifiedBy = model.ModifiedBy;
            adjustedPITDocument.ModifiedDate = Now;

            adjustedPITDocumentDAL.Update(adjustedPITDocument);

            // The email goes onto the document whose Id is model.AdjustedPITId, which the Add
            // method sets as the new adjusting document.
            if (!string.IsNullOrWhiteSpace(email))
            {
                var oldPersonalIncomeTax = personalIncomeDAL.GetAll()
               .Where(e => e.CustomerId == model.CustomerID && e.Id == model.AdjustedPITId).FirstOrDefault();
                oldPersonalIncomeTax.Email = email;
                personalIncomeDAL.Update(oldPersonalIncomeTax);
            }

            // Link and email changes are saved together.
            SaveChanges();
        }

        /// <summary>
        /// The replacement counterpart of UpdateAdjustedPersonalIncomeTax. Fields are guarded by
        /// ReplacePITId and ReplaceNoticeissuedId being positive, and whitespace-only values are
        /// ignored.
        /// </summary>
        public void UpdateReplacedPersonalIncomeTax(ReplacedDocumentModel model, int userId, int status = 0, string email = "")
        {
            var replacedPITDocument = tblReplacedPITDocumentDAL.GetAll().Where(e => e.CustomerID == model.CustomerID && e.Id == model.Id).FirstOrDefault();
            if (replacedPITDocument.ReplacePITId > 0
                && replacedPITDocument.ReplaceNoticeissuedId > 0)
            {
                if (!string.IsNullOrWhiteSpace(model.DocumentNo))
                {
                    replacedPITDocument.DocumentNo = model.DocumentNo;
                }

                if (!string.IsNullOrWhiteSpace(model.ReplaceUrl))
                {
                    replacedPITDocument.ReplaceUrl = model.ReplaceUrl;
                }
                if (!string.IsNullOrWhiteSpace(model.ReplaceContent))
                {
                    replacedPITDocument.ReplaceContent = model.ReplaceContent;
                }
                // With the default argument this sets Status to 0 whenever the guard passes.
                replacedPITDocument.Status = status;
            }

            replacedPITDocument.ModifiedBy = model.ModifiedBy;
            replacedPITDocument.ModifiedDate = Now;
            tblReplacedPITDocumentDAL.Update(replacedPITDocument);

            if (!string.IsNullOrWhiteSpace(email))
            {
                // The email is written to the document with Id model.ReplacePITId, filtered by the
                // same customer.
                var oldPersonalIncomeTax = personalIncomeDAL.GetAll()
                .Where(e => e.CustomerId == model.CustomerID && e.Id == model.ReplacePITId).FirstOrDefault();
                oldPersonalIncomeTax.Email = email;
                personalIncomeDAL.Update(oldPersonalIncomeTax);
            }

            SaveChanges();
        }

        /// <summary>
        /// Sets an adjustment link's status and URL, and throws a BusinessException when no row
        /// matches the customer and Id.
        /// </summary>
        public void UpdateStatusAdjustedPITDocument(AdjustedDocumentModel model, int Status)
        {
            var adjustedPITDocument = adjustedPITDocumentDAL.GetAll().Where(e => e.CustomerID == model.CustomerID && e.Id == model.Id).FirstOrDefault();
            if (adjustedPITDocument == null)
            {
                throw new BusinessException("Không tồn tại liên kết chứng từ điều chỉnh");
            }

            // The URL is copied even when the model's value is null or empty, unlike the guarded
            // copy in UpdateAdjustedPersonalIncomeTax.
            adjustedPITDocument.AdjustedUrl = model.AdjustedUrl;
            adjustedPITDocument.Status = Status;
            adjustedPITDocument.ModifiedBy = model.ModifiedBy;
            adjustedPITDocument.ModifiedDate = Now;

            adjustedPITDocumentDAL.Update(adjustedPITDocument);
            SaveChanges();
        }

        /// <summary>
        /// Same as UpdateStatusAdjustedPITDocument for replacement links, including the same
        /// not-found message.
        /// </summary>
        public void UpdateStatusReplacedPITDocument(ReplacedDocumentModel model, int Status)
        {
            var replacedPITDocument = tblReplacedPITDocumentDAL.GetAll().Where(e => e.CustomerID == model.CustomerID && e.Id == model.Id).FirstOrDefault();
            if (replacedPITDocument == null)
            {
                throw new BusinessException("Không tồn tại liên kết chứng từ điều chỉnh");
            }

            // The model's URL replaces the stored one as is, even when it is null.
            replacedPITDocument.ReplaceUrl = model.ReplaceUrl;
            replacedPITDocument.Status = Status;
            replacedPITDocument.ModifiedBy = model.ModifiedBy;
            replacedPITDocument.ModifiedDate = Now;
            tblReplacedPITDocumentDAL.Update(replacedPITDocument);
            SaveChanges();
        }

        /// <summary>
        /// Returns the most recent adjusting document of document id, or null when none matches.
        /// Only rows still flagged Adjust with StatusHD = New qualify, so adjusting documents that
        /// have moved past New are skipped.
        /// </summary>
        public PersonalIncomeTaxModel GetLastAdjustedPersonalIncomeTax(long id, int customerId)
        {
            // Ordering by Id descending picks the most recently inserted row. The projection runs
            // inside the query, so only the listed columns are read.
            var last = personalIncomeDAL.GetAll().Where(e => e.PITAdjustedId == id && e.CustomerId == customerId
                && e.IsAdjusted == (int)IsAdjustInvoice.Adjust && e.StatusHD == (int)PlainInvoiceStatus.New).OrderByDescending(od => od.Id)
                .Select(o => new PersonalIncomeTaxModel
                {
                    Id = o.Id,
                    CustomerId = o.CustomerId,
                    BranchId = o.BranchId,
                    NoticeissuedId = o.NoticeissuedId,
                    THDon = o.THDon,
                    Pban = o.Pban,
                    MSCTu = o.MSCTu,
                    KHCTu = o.KHCTu,
                    SCTu = o.SCTu,
                    NLap = o.NLap,
                    DateOfSign = o.DateStatusDK,
                    SignXmlFile = o.SignedXML,
                    IvoiceUrl = o.IvoiceUrl,
                    Status = o.Status,
                    StatusHD = o.StatusHD,
                    CusDocTemptCode = o.CusDocTemptCode,
                    DocumentCode = o.DocumentCode,
                    GChu = o.GChu,
                    Notes = o.Notes,

                    CreateBy = o.CreateBy,
                    CreateDate = o.CreateDate,
                    TCTen = o.TCTen,
                    TCMST = o.TCMST,
                    TCDChi = o.TCDChi,
                    TCSDThoai = o.TCSDThoai,
                    NNTTen = o.NNTTen,
                    NNTQTich = o.NNTQTich,
                    NNTCNCTru = o.NNTCNCTru,

                    NNTSDThoai = o.NNTSDThoai,
                    NNTDChi = o.NNTDChi,
                    NNTDCTDTu = o.NNTDCTDTu,
                    NNTMST = o.NNTMST,
                    NNTCMND = o.NNTCMND,
                    NNTNgCCMND = o.NNTNgCCMND,
                    NNTNCCMND = o.NNTNCCMND,
                    Email = o.Email,

                    KTNhap = o.KTNhap,
                    TKTNhap = o.TKTNhap,
                    Thangs = o.Thangs,
                    Nam = o.Nam,
                    BHiemBatBuoc = o.BHiemBatBuoc,
                    TTNCThue = o.TTNCThue,
                    TTNTThue = o.TTNTThue,
                    SThue = o.SThue,
                    STNCDNhan = o.STNCDNhan,

                    IsAdjusted = o.IsAdjusted,
                    IsChange = o.IsChange,
                    PITAdjustedId = o.PITAdjustedId,
                    PITChangeId = o.PITChangeId,
                    AdjustedDate = o.AdjustedDate,
                    ChangedDate = o.ChangedDate,
                    CancelledDate = o.CancelledDate,
                    CancelledReason = o.CancelledReason,
                    UrlPITDelete = o.UrlPITDelete,
                    ExplanationDate = o.ExplanationDate,
                    ContentPITExplanation = o.ContentPITExplanation

                }).FirstOrDefault();

            // DateOfSign and SignXmlFile in the result are filled from DateStatusDK and SignedXML.
            return last;
        }
    }
}
