/*
 * Implements the adjustment and replacement workflow for invoices: building a new invoice from an
 * existing one, linking it to the invoice it adjusts, approving, remapping or cancelling that
 * link, and handling adjustments or replacements of invoices recorded from another provider.
 * Typically CopyInvoiceForAdjustOrReplace prepares the model, AddAdjustedInvoice inserts it and
 * writes the tblAdjustedInvoice link row, and ApproveAdjustedInvoice later moves both invoices to
 * their adjusted statuses. RemoveAdjustedLink undoes a link by cancelling the row and returning
 * the original invoice to Issued. The methods share the DAL fields, the Now clock and SaveChanges
 * from the rest of the class, and most of them commit with their own SaveChanges call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Einvoince.DAL;
using Einvoince.Domain;
using Library;

namespace Einvoince.Service
{
    /// <summary>
    /// Cac chuc nang nghiep vu quan ly thong tin hoa don
    /// </summary>
    public partial class InvoiceBLL : BLLBase
    {
        #region not interface implemented method
        /// <summary>
        /// Prepares an unsaved invoice model from an existing one. It clears identity, signing and
        /// status fields, takes a fresh number from the active notice, and refills seller and
        /// template data from the template records, so a change to those records shows up in the
        /// copy. It throws BusinessException when the invoice's notice is not in IssuedUsing
        /// status.
        /// </summary>
        public InvoiceModel CopyInvoiceForAdjustOrReplace(InvoiceModel oldInvoice, int userId, int customerId)
        {
            InvoiceModel invoice = new InvoiceModel();
            // After this assignment invoice refers to oldInvoice itself, so every reset below is
            // made on the caller's model, and that same object is returned.
            invoice = oldInvoice;
            invoice.Id = 0;
            invoice.InvoiceNumber = 0;
            invoice.DateofInvoice = Now;
            invoice.CreateBy = userId;
            invoice.CreateDate = Now;
            invoice.Status = 1;
            invoice.StatusHD = 0;
            invoice.DateofSign = null;
            invoice.SignXmlFile = null;
            invoice.IvoiceUrl = null;
            invoice.IvoiceCode = null;
            invoice.DateStatusHD = null;
            invoice.MTLoi = null;
            invoice.TaxID = null;
            invoice.CapMa = 0;

            // The notice must be the one the old invoice already used and must still be in
            // IssuedUsing status; a notice that has been closed or replaced makes the copy fail.
            var notice = noticeissuedDAL.GetAll().Where(e => e.Id == invoice.NoticeissuedId && e.Status == (int)InvoiceNoticeApplyStatus.IssuedUsing).FirstOrDefault();
            if (notice != null)
            {
                invoice.NoticeissuedId = notice.Id;
                // The number comes from GetNextInvoiceNumber, based on the notice's CurrentNumber
                // and the given customerId. The customer id passed here can differ from
                // invoice.CustomerID, which is the one used in the template lookups below.
                invoice.InvoiceNumber = GetNextInvoiceNumber(notice.CurrentNumber, customerId);
            }
            else
                throw new BusinessException("Không tìm thấy thông báo phát hành đang sử dụng");

            invoice.Symbol = notice.Symbol;

            // If no template matches both the notice's template id and the invoice's customer,
            // sampleCompany is null and the next line throws NullReferenceException instead of a
            // BusinessException.
            var sampleCompany = invoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == notice.IvoiceTemptId && e.CustomerID == invoice.CustomerID);
            invoice.TemptCode = sampleCompany.TemptCode;
            invoice.SellerTaxCode = sampleCompany.Taxcode;
            invoice.SellerCompanyName = sampleCompany.Name;
            invoice.SellerCompanyAddress = sampleCompany.Address;
            invoice.SellerFax = sampleCompany.Fax;
            invoice.SellerPhoneNumber = sampleCompany.PhoneNumber;
            invoice.SellerEmail = sampleCompany.Email;
            invoice.SellerWebsite = sampleCompany.Website;
            invoice.SellerBank = sampleCompany.Bank;
            invoice.SellerAccBank = sampleCompany.AccBank;
            invoice.Img = sampleCompany.Img;
            invoice.Img2 = sampleCompany.img2;
            invoice.Img3 = sampleCompany.img3;
            // them chi nhanh
            invoice.SellerBranchName = sampleCompany.BranchName;
            invoice.SellerBranchAdd = sampleCompany.BranchAdd;
            invoice.SellerBranchTaxcode = sampleCompany.BranchTaxcode;

            // A template with CustomerID 0 also matches, so a shared template is accepted. If both
            // a shared and a customer-specific row match, FirstOrDefault returns whichever one the
            // query yields first.
            var cusivoiceTempt = cusInvoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == sampleCompany.CusivoiceTemptId && (e.CustomerID == invoice.CustomerID || e.CustomerID == 0));
            invoice.InvoiceType = Convert.ToInt32(cusivoiceTempt.InvoiceType);
            invoice.InvoiceTypeType = Convert.ToInt32(cusivoiceTempt.Type);
            invoice.InvoiceCode = cusivoiceTempt.Code;
            invoice.RowInPage = cusivoiceTempt.RowinPage;

            // Thêm Mã cơ quan thuế và Mã CQT cấp capmacode
            invoice.CQT = cusivoiceTempt.CQT;
            invoice.KPTQuan = cusivoiceTempt.KPTQuan;

            invoice.GuideId = string.Empty;
            return invoice;
        }

        /// <summary>
        /// Inserts the prepared invoice as an adjustment of oldInvoiceId and marks the old invoice
        /// as adjusted. It then writes a tblAdjustedInvoice row linking the old id and number to
        /// the new ones. Values written to the row are also copied back into adjustInvoice, so
        /// afterwards the caller's model holds the new ids, number, status and the generated link
        /// Id.
        /// </summary>
        public long AddAdjustedInvoice(InvoiceModel invoice, int userId, long oldInvoiceId, int oldInvoiceNo, AdjustedInvoiceModel adjustInvoice, List<InvoiceDetailModel> details = null, bool IsServiceCheck = false)
        {
            // The mapping happens before IvoiceAdjustedId and IsAdjusted are set, and tblInvoice
            // is used only for its CustomerID.
            tblIvoice tblInvoice = mapper.Map<InvoiceModel, tblIvoice>(invoice);
            invoice.IvoiceAdjustedId = oldInvoiceId;
            invoice.IsAdjusted = (int)IsAdjustedType.AdjustedInvoice;
            // Bo sung id hd phat hanh tu Ncc
            invoice.RelatedExternalInvoiceId = null;
            // The invoice is read back after insertion because its final Id and InvoiceNumber are
            // set during InsertInvoice; the link row needs both.
            var newInvoiceId = InsertInvoice(invoice, tblInvoice.CustomerID, userId, details);
            var newInvoice = GetInvoice(newInvoiceId, tblInvoice.CustomerID);
            // The old invoice is looked up by id only, with no customer filter, and its flag
            // change is saved before the link row exists. The two SaveChanges calls commit
            // separately.
            var oldInvoice = invoiceDAL.GetAll().Where(e => e.Id == oldInvoiceId).FirstOrDefault();
            oldInvoice.IsAdjusted = (int)IsAdjustedType.IsAdjusted;
            invoiceDAL.Update(oldInvoice);
            SaveChanges();
            tblAdjustedInvoice adjustedInvoice = new tblAdjustedInvoice();
            // The chained assignments store the old invoice's id and number both in the entity and
            // in the caller's model.
            adjustedInvoice.InvoiceId = adjustInvoice.InvoiceId = oldInvoiceId;
            adjustedInvoice.NoticeissuedId = adjustInvoice.NoticeissuedId;
            adjustedInvoice.InvoiceNumber = adjustInvoice.InvoiceNumber = oldInvoiceNo;
            adjustedInvoice.AdjustedInvoiceId = adjustInvoice.AdjustedInvoiceId = newInvoice.Id;
            adjustedInvoice.AdjustedInvoiceNumber = adjustInvoice.AdjustedInvoiceNumber = newInvoice.InvoiceNumber;
            adjustedInvoice.AdjustedNoticeissuedId = adjustInvoice.AdjustedNoticeissuedId;
            adjustedInvoice.AdjustedUrl = adjustInvoice.AdjustedUrl;
            adjustedInvoice.CustomerID = adjustInvoice.CustomerID = newInvoice.CustomerID;
            adjustedInvoice.CreateBy = adjustInvoice.CreateBy = userId;
            adjustedInvoice.CreateDate = adjustInvoice.CreateDate = Now;
            adjustedInvoice.Status = adjustInvoice.Status = (int)Einvoince.Domain.AdjustedInvoiceStatus.Using;
            adjustedInvoice.AdjustedContent = adjustInvoice.AdjustedContent;
            adjustedInvoice.Type = adjustInvoice.Type;
            adjustedInvoice.DocumentNo = adjustInvoice.DocumentNo;
            adjustedInvoice.BeforeAdjust = adjustInvoice.BeforeAdjust;
            adjustedInvoice.AfterAdjust = adjustInvoice.AfterAdjust;

            adjustedInvoiceDAL.Add(adjustedInvoice);
            SaveChanges();
            // The Id is read after SaveChanges, when the database has assigned it.
            adjustInvoice.Id = adjustedInvoice.Id;
            return newInvoice.Id;
        }

        // bo sung thay the, dieu chinh cho HD tu NCC
        public long AddAdjustedReplaceExternalInvoice(InvoiceModel invoice, ExternalInvoiceModel externalInvoice, string reason = "")
        {
            // Everything, including InsertInvoice, runs inside one TransactionScope. Any exception
            // before Complete rolls back the status change, the new invoice and the process
            // record.
            using (TransactionScope trans = new TransactionScope())
            {
                var tblext = externalInvoiceDAL.GetAll().Where(e => e.Id == externalInvoice.Id).FirstOrDefault();
                if (tblext == null)
                {
                    throw new BusinessException("Không tìm thấy thông tin hóa đơn từ NCC khác");
                }

                // The reason becomes the Content of the process record, so it is required. It is
                // checked only after the external invoice has been found.
                if (string.IsNullOrEmpty(reason))
                {
                    throw new BusinessException("Vui lòng nhập lý do");
                }

                // The status is captured before it is overwritten below, so the process record
                // keeps the value the external invoice had before this action.
                var oldStatus = tblext.Status;

                //check active condition
                if (tblext.Status == null || tblext.Status == (int)InvoiceRelatedExtInvStatus.Valid || tblext.Status == (int)InvoiceRelatedExtInvStatus.Adjusted)
                {
                    // Only an external invoice with no status, or with Valid or Adjusted status,
                    // can be processed again. It takes the status supplied in externalInvoice, and
                    // every other status is rejected.
                    tblext.Status = externalInvoice.Status;
                    externalInvoiceDAL.Update(tblext);
                }
                else
                {
                    throw new BusinessException("Hóa đơn không hợp lệ");
                }

                // tao moi hd lien he
                var newInvoiceId = InsertInvoice(invoice, invoice.CustomerID, CGlobal.ToInt(invoice.CreateBy), invoice.Details);
                var newInvoice = GetInvoice(newInvoiceId, invoice.CustomerID);

                // IsAdjusted on the incoming model decides whether the record says the external
                // invoice was adjusted or replaced; any other value counts as a replacement.
                bool isAdjusted = invoice.IsAdjusted == (int)IsAdjustedType.AdjustedInvoice;
                //create relatedprocess
                var rltInv = new ExternalInvoiceRelatedProcess()
                {
                    InvoiceId = tblext.Id,
                    TemptCode = tblext.TemptCode,
                    Symbol = tblext.Symbol,
                    InvoiceStatus = oldStatus == null ? (int)InvoiceRelatedExtInvStatus.Valid : oldStatus,
                    InvoiceNumber = tblext.InvoiceNumber,
                    DateofInvoice = tblext.DateofInvoice,
                    RelatedInvoiceId = newInvoiceId,
                    RelatedTemptCode = newInvoice.TemptCode,
                    RelatedSymbol = newInvoice.Symbol,
                    RelatedDateofInvoice = newInvoice.DateofInvoice,
                    RelatedInvoiceStatus = isAdjusted ? (int)ExternalInvoiceRelatedInvoiceStatus.IsAdjusted : (int)ExternalInvoiceRelatedInvoiceStatus.IsReplaced,
                    RelatedInvoiceNumber = newInvoice.InvoiceNumber,
                    CustomerID = newInvoice.CustomerID,
                    Status = (int)InvoiceRelatedExtInvRelatedStatus.Approval,
                    Content = reason,
                    CreateBy = newInvoice.CreateBy,
                    CreateDate = newInvoice.CreateDate
                };

                externalInvoiceRelatedProcessDAL.Add(rltInv);

                // Complete is called only after SaveChanges succeeds; the scope commits when the
                // using block is left by the return.
                SaveChanges();
                trans.Complete();
                return newInvoiceId;
            }
        }

        /// <summary>
        /// Sets IvoiceAdjustedId on the matching invoice. An id that does not exist for the company
        /// is ignored silently. The method calls neither Update nor SaveChanges.
        /// </summary>
        public void UpdateAdjustedInvoice(int invoiceId, int ivoiceAdjustedId, int companyId)
        {
            var invoice = invoiceDAL.GetAll().FirstOrDefault(e=>e.Id == invoiceId && e.CustomerID==companyId);
            if (invoice != null)
            {
                invoice.IvoiceAdjustedId = ivoiceAdjustedId;
            }
        }

        /// <summary>
        /// Applies an approval to the newest link row (highest Id) for model.InvoiceId and
        /// model.CustomerID. The invoices' statuses change only when the original is Issued or
        /// Adjusting and the new invoice is Issued. The link row's status, modifier, date and url
        /// are updated in every case.
        /// </summary>
        public void ApproveAdjustedInvoice(AdjustedInvoiceModel model, int userID)
        {
            var adjustInvoice = adjustedInvoiceDAL.GetAll().OrderByDescending(e => e.Id)
                       .Where(e => e.InvoiceId == model.InvoiceId && e.CustomerID == model.CustomerID).FirstOrDefault();
            if (adjustInvoice == null)
                throw new BusinessException("Không tìm thấy hóa đơn điều chỉnh");
            // Both invoices are looked up by id alone, with no customer filter. A missing invoice
            // makes the status checks below throw NullReferenceException.
            var oldInvoice = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == adjustInvoice.InvoiceId);
            var newInvoice = invoiceDAL.GetAll().OrderByDescending(e => e.Id).FirstOrDefault(e => e.Id == adjustInvoice.AdjustedInvoiceId);

            // Example: original Issued and new Issued leads to original Adjusting and new
            // Adjusted. A new invoice that is not yet Issued leaves both statuses unchanged.
            if (oldInvoice.Status == (int)InvoiceStatus.Issued || oldInvoice.Status == (int)InvoiceStatus.Adjusting)
            {
                if (newInvoice.Status == (int)InvoiceStatus.Issued)
                {
                    oldInvoice.Status = (int)InvoiceStatus.Adjusting;
                    oldInvoice.AdjustedDate = Now;
                    oldInvoice.ModifiedBy = userID;
                    newInvoice.Status = (int)InvoiceStatus.Adjusted;
                    newInvoice.AdjustedDate = Now;
                    newInvoice.ModifiedBy = userID;
                    invoiceDAL.Update(oldInvoice);
                    invoiceDAL.Update(newInvoice);
                }
            }

            if (newInvoice.DateofSign.HasValue)
                adjustInvoice.AdjustedDate = newInvoice.DateofSign;

            // The link row takes whatever status the caller supplies, whether or not the invoice
            // statuses changed above.
            adjustInvoice.Status = model.Status;
            adjustInvoice.ModifiedBy = userID;
            adjustInvoice.AdjustedDate = Now;
            adjustInvoice.AdjustedUrl = model.AdjustedUrl;
            adjustedInvoiceDAL.Update(adjustInvoice);
            SaveChanges();
        }

        /// <summary>
        /// Inserts a link row copied field by field from the model and returns the Id assigned on
        /// save. CreateDate and CreateBy are taken from the model, and only ModifiedDate is set to
        /// Now.
        /// </summary>
        public int AddAdjusted(AdjustedInvoiceModel model)
        {
            var adjustedInvoice = new tblAdjustedInvoice();
            adjustedInvoice.InvoiceId = model.InvoiceId;
            adjustedInvoice.NoticeissuedId = model.NoticeissuedId;
            adjustedInvoice.InvoiceNumber = model.InvoiceNumber;
            adjustedInvoice.AdjustedInvoiceId = model.AdjustedInvoiceId;
            adjustedInvoice.AdjustedInvoiceNumber = model.AdjustedInvoiceNumber;
            adjustedInvoice.AdjustedNoticeissuedId = model.AdjustedNoticeissuedId;
            adjustedInvoice.AdjustedUrl = model.AdjustedUrl;
            adjustedInvoice.CustomerID = model.CustomerID;
            adjustedInvoice.CreateBy = model.CreateBy;
            adjustedInvoice.CreateDate = model.CreateDate;
            adjustedInvoice.Status = model.Status;

            adjustedInvoice.Type = model.Type;
            adjustedInvoice.DocumentNo = model.DocumentNo;
            adjustedInvoice.AdjustedDate = model.AdjustedDate;
            adjustedInvoice.AdjustedContent = model.AdjustedContent;
            adjustedInvoice.BeforeAdjust = model.BeforeAdjust;
            adjustedInvoice.AfterAdjust = model.AfterAdjust;
            adjustedInvoice.ModifiedBy = model.ModifiedBy;
            adjustedInvoice.ModifiedDate = Now;
            adjustedInvoice.AdjustedUrl = model.AdjustedUrl;
            adjustedInvoiceDAL.Add(adjustedInvoice);
            SaveChanges();
            return adjustedInvoice.Id;
        }

        /// <summary>
        /// Links an existing invoice to an existing adjustment or replacement invoice after the
        /// fact. It adds the link row, cross-references both invoices through IsAdjusted and
        /// IvoiceAdjustedId, writes an AdjustReplaceMap log entry, and saves everything with a
        /// single SaveChanges.
        /// </summary>
        public void SolveMapAdjusted(AdjustedInvoiceModel model, int userid, string Reasons, string result, string taxcode, string bienBan = "")
        {
            tblAdjustedInvoice newadjustedInvoice = new tblAdjustedInvoice();
            newadjustedInvoice.InvoiceId = model.InvoiceId;
            newadjustedInvoice.NoticeissuedId = model.NoticeissuedId;
            newadjustedInvoice.InvoiceNumber = model.InvoiceNumber;
            newadjustedInvoice.AdjustedInvoiceId = model.AdjustedInvoiceId;
            newadjustedInvoice.AdjustedInvoiceNumber = model.AdjustedInvoiceNumber;
            newadjustedInvoice.AdjustedNoticeissuedId = model.AdjustedNoticeissuedId;
            newadjustedInvoice.AdjustedUrl = model.AdjustedUrl;
            newadjustedInvoice.CustomerID = model.CustomerID;
            newadjustedInvoice.CreateBy = model.CreateBy;
            newadjustedInvoice.CreateDate = model.CreateDate;
            newadjustedInvoice.Status = model.Status;
            newadjustedInvoice.Type = model.Type;
            newadjustedInvoice.DocumentNo = model.DocumentNo;
            newadjustedInvoice.AdjustedDate = model.AdjustedDate;
            newadjustedInvoice.AdjustedContent = model.AdjustedContent;
            newadjustedInvoice.BeforeAdjust = model.BeforeAdjust;
            newadjustedInvoice.AfterAdjust = model.AfterAdjust;
            newadjustedInvoice.ModifiedBy = model.ModifiedBy;
            newadjustedInvoice.ModifiedDate = Now;
            newadjustedInvoice.AdjustedUrl = model.AdjustedUrl;

            adjustedInvoiceDAL.Add(newadjustedInvoice);

            // Both invoices are loaded with one query and then split by id; neither is filtered by
            // customer.
            var linkedInvoices = invoiceDAL.GetAll().Where(e => e.Id == newadjustedInvoice.InvoiceId || e.Id == newadjustedInvoice.AdjustedInvoiceId).ToList();
            var oldinvoice = linkedInvoices.FirstOrDefault(e => e.Id == newadjustedInvoice.InvoiceId);
            var newinvoice = linkedInvoices.FirstOrDefault(e => e.Id == newadjustedInvoice.AdjustedInvoiceId);
            // The original must be Issued and the other must be in Adjustment_Replacement status.
            // If either id matched no row, the Status access throws NullReferenceException before
            // this check can fail.
            if (oldinvoice.Status != (int)InvoiceStatus.Issued || newinvoice.Status != (int)InvoiceStatus.Adjustment_Replacement)
            {
                throw new BusinessException("Hóa đơn không hợp lệ");
            }
            // The link is recorded on both sides: each invoice's IvoiceAdjustedId points to the
            // other, and IsAdjusted marks which one is the adjusted invoice and which one adjusts
            // it.
            oldinvoice.IsAdjusted = (int)IsAdjustedType.IsAdjusted;
            oldinvoice.IvoiceAdjustedId = newinvoice.Id;
            newinvoice.IsAdjusted = (int)IsAdjustedType.AdjustedInvoice;
            newinvoice.IvoiceAdjustedId = oldinvoice.Id;
            invoiceDAL.Update(oldinvoice);
            invoiceDAL.Update(newinvoice);

            // The log stores the caller's reason, result text, tax code and bienBan document; it
            // holds no invoice ids.
            var Log = new LogProcess();
            Log.UserId = userid;
            Log.Action = (int)ActionType.AdjustReplaceMap;
            Log.Reason = Reasons;
            Log.Result = result;
            Log.Date = Now;
            Log.TaxCode = taxcode;
            Log.Document = bienBan;
            logProcessDAL.Add(Log);
            SaveChanges();
        }

        /// <summary>
        /// Edits the descriptive fields of a link row found by Id and CustomerID. The status
        /// changes only when status is positive, so the default 0 keeps the current value.
        /// </summary>
        public void UpdateAdjusted(AdjustedInvoiceModel model, int status = 0)
        {
            var adjustedInvoice = adjustedInvoiceDAL.GetAll().Where(e => e.Id == model.Id && e.CustomerID == model.CustomerID).FirstOrDefault();
            if (adjustedInvoice == null)
                throw new BusinessException("Không tìm thấy hóa đơn điều chỉnh");
            adjustedInvoice.DocumentNo = model.DocumentNo;
            adjustedInvoice.AdjustedContent = model.AdjustedContent;
            adjustedInvoice.BeforeAdjust = model.BeforeAdjust;
            adjustedInvoice.AfterAdjust = model.AfterAdjust;
            adjustedInvoice.ModifiedBy = model.ModifiedBy;
            adjustedInvoice.ModifiedDate = Now;
            adjustedInvoice.AdjustedUrl = model.AdjustedUrl;
            if (status > 0)
                adjustedInvoice.Status = status;
            adjustedInvoiceDAL.Update(adjustedInvoice);
            SaveChanges();
        }

        /// <summary>
        /// Cancels a link row. The invoice given by InvoiceId is moved to WaitCancle, and the
        /// original invoice referenced by the link row is moved back to Issued. Email and content
        /// overwrite the invoice's values only when they are not blank.
        /// </summary>
        public void RemoveAdjustedLink(int AdjustedId, long? InvoiceId, long? CustomerId, string Email = "",string content="")
        {
            // The query stays deferred; it is reused below both to find the link and to check for
            // other active links of the same customer.
            var adjustedInvoices = adjustedInvoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId);
            var adjustedInvoice = adjustedInvoices.FirstOrDefault(e => e.Id == AdjustedId);
            // Both the link and this invoice must belong to CustomerId; either one missing gives
            // the same "link not found" error.
            var replacedInvoice = invoiceDAL.GetAll().Where(e=>e.Id == InvoiceId && e.CustomerID == CustomerId).FirstOrDefault();
            if (adjustedInvoice == null || replacedInvoice == null)
                throw new BusinessException("Không tìm thấy liên kết");
            adjustedInvoice.Status = (int)Einvoince.Domain.AdjustedInvoiceStatus.CancelUse;
            if(!string.IsNullOrWhiteSpace(Email))
            {
                replacedInvoice.Email = Email;
            }
            if(!string.IsNullOrWhiteSpace(content))
            {
                replacedInvoice.ContentInvoiceDelete = content;
            }
            replacedInvoice.Status = (int)InvoiceStatus.WaitCancle;
            replacedInvoice.CancleDate = Now;
            // The original invoice is found through the link row's InvoiceId with no customer
            // filter, and its status is reset to Issued unconditionally.
            var orgInvoice = invoiceDAL.GetAll().Where(e=>e.Id == adjustedInvoice.InvoiceId).FirstOrDefault();
            orgInvoice.Status = (int)InvoiceStatus.Issued;
            // The Any query runs against the database, so the link being cancelled here and links
            // already cancelled are excluded; the flag is kept only while another active link remains.
            orgInvoice.IsAdjusted = !adjustedInvoices.Any(e => e.InvoiceId == orgInvoice.Id && e.Id != adjustedInvoice.Id && e.Status != (int)Einvoince.Domain.AdjustedInvoiceStatus.CancelUse) ? null : orgInvoice.IsAdjusted;
            adjustedInvoiceDAL.Update(adjustedInvoice);
            invoiceDAL.Update(replacedInvoice);
            invoiceDAL.Update(orgInvoice);
            SaveChanges();
            
        }
        #endregion
        #region interface implemented method

       

        /// <summary>
        /// Returns one replacement record for a customer, or null when none match. Id and InvoiceId
        /// narrow the search only when positive, and notCanceled excludes Canceled rows.
        /// </summary>
        public ReplacedInvoiceModel GetReplaceInvoice(long Id = 0, long InvoiceId = 0, int? customerID = 0, bool notCanceled = false)
        {
            var source = replaceInvoiceDAL.GetAll()
                .Where(e => e.CustomerID == customerID);
            if (Id > 0)
                source = source.Where(e => e.Id == Id);
            if (notCanceled)
                source = source.Where(e => e.Status != (int)InvoiceReplaceStatus.Canceled);
            // Either side of the replacement matches. For example, InvoiceId 5 selects rows where
            // 5 is the replaced invoice and rows where 5 is its replacement.
            if (InvoiceId > 0)
                source = source.Where(e => e.ReplaceInvoiceId == InvoiceId || e.InvoiceId == InvoiceId);
            var list = source.Select(e => new ReplacedInvoiceModel
            {
                Id = e.Id,
                ReplaceContent = e.ReplaceContent,
                ReplaceDate = e.ReplaceDate,
                ReplaceInvoiceId = e.ReplaceInvoiceId,
                ReplaceInvoiceNumber = e.ReplaceInvoiceNumber,
                ReplaceNoticeissuedId = e.ReplaceNoticeissuedId,
                ReplaceUrl = e.ReplaceUrl,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerID = e.CustomerID,
                InvoiceId = e.InvoiceId,
                InvoiceNumber = e.InvoiceNumber,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                NoticeissuedId = e.NoticeissuedId,
                Status = e.Status,
                DocumentNo = e.DocumentNo
            }).ToList();
            // The query has no ordering, so the row returned as last depends on the order the
            // query yields, not on Id or date.
            return list.LastOrDefault();
        }
        #endregion
    }
}
