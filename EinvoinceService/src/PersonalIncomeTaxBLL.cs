/*
 * Reads, creates, updates and deletes personal income tax document records for a customer, mapping
 * between PersonalIncomeTax entities and PersonalIncomeTaxModel objects. The constructor builds
 * every DAL over the base class's DatabaseFactory. Writes are staged through DAL Add, Update and
 * Delete calls and then persisted by a SaveChanges call. Reads filter the DAL query by Id, and
 * usually by CustomerId, then project into the model, and each read fills a slightly different set
 * of fields. Insert fills in the template code from the notice issued chain when the caller leaves
 * it empty, then keeps a matching employee record in step. Delete undoes the adjustment or
 * replacement link the deleted document holds on another document before removing it.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Linq;

namespace Einvoince.Service
{
    public partial class PersonalIncomeTaxBLL : BLLBase
    {
        /// <summary>
        /// All of these DAL fields are assigned in the constructor from the same
        /// this.DatabaseFactory. Staged changes from several of them are therefore written by the
        /// single SaveChanges call each write method makes.
        /// </summary>
        private ItblCustomerDAL customerDAL;
        private IPersonalIncomeTaxDAL personalIncomeDAL;
        private IMessageDAL _messageDAL;
        private IPersonalIncomeTaxMessageDAL personalIncomeTaxMessageDAL;
        private IPersonIncomeTaxNoticeIssuedDAL personIncomeTaxNoticeIssuedDAL;
        private IUploadHistoryDocumentDAL uploadHistoryDocumentDAL;
        private IPersonalIncomeTaxTemptDAL personalIncomeTaxTemptDAL;
        private ItblAdjustedPITDocumentDAL adjustedPITDocumentDAL;
        private ItblCusDocumentTemptDAL tblCusDocumentTemptDAL;
        private ItblReplacedPITDocumentDAL tblReplacedPITDocumentDAL;
        /// <summary>
        /// The connection string defaults to an empty string and is passed unchanged to BLLBase,
        /// which supplies DatabaseFactory before the DAL fields below are built.
        /// </summary>
        public PersonalIncomeTaxBLL(string connectionString = "") : base(connectionString)
        {
            this.customerDAL = new tblCustomerDAL(this.DatabaseFactory);
            this.personalIncomeDAL = new PersonalIncomeTaxDAL(this.DatabaseFactory);
            this._messageDAL = new MessageDAL(this.DatabaseFactory);
            this.personalIncomeTaxMessageDAL = new PersonalIncomeTaxMessageDAL(this.DatabaseFactory);
            this.personIncomeTaxNoticeIssuedDAL = new PersonIncomeTaxNoticeIssuedDAL(this.DatabaseFactory);
            this.uploadHistoryDocumentDAL = new UploadHistoryDocumentDAL(this.DatabaseFactory);
            this.personalIncomeTaxTemptDAL = new PersonalIncomeTaxTemptDAL(this.DatabaseFactory);
            this.adjustedPITDocumentDAL = new tblAdjustedPITDocumentDAL(this.DatabaseFactory);
            this.tblCusDocumentTemptDAL = new tblCusDocumentTemptDAL(this.DatabaseFactory);
            this.tblReplacedPITDocumentDAL = new tblReplacedPITDocumentDAL(this.DatabaseFactory);
        }

        /// <summary>
        /// Returns the record only when both Id and customerId match, so an Id that belongs to
        /// another customer gives null rather than that customer's data. DateOfSign is filled from
        /// DateStatusDK and SignXmlFile from SignedXML. ModifiedBy and UpdateDate are not projected
        /// here.
        /// </summary>
        public PersonalIncomeTaxModel GetPersonalIncomeTax(long Id, int customerId)
        {
            // GetAll returns an IQueryable, because the method chain ends in a value typed for
            // IQueryable. The Where and Select are therefore composed into one query, and
            // FirstOrDefault runs it and takes at most one row.
            return this.personalIncomeDAL.GetAll().Where(x => x.Id == Id && x.CustomerId == customerId).Select(o => new PersonalIncomeTaxModel()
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
                ContentPITExplanation = o.ContentPITExplanation,
                IsSS = o.IsSS,
                Img2 = o.Img2
            }).FirstOrDefault();
        }

        /// <summary>
        /// Looks up by Id alone, with no customer filter. The caller must check ownership itself if
        /// that matters. The projection matches GetPersonalIncomeTax except that Img2 is not
        /// filled. The method returns null when no row has that Id.
        /// </summary>
        public PersonalIncomeTaxModel GetPersonalIncomeTaxById(long Id)
        {
            return this.personalIncomeDAL.GetAll().Where(x => x.Id == Id).Select(o => new PersonalIncomeTaxModel()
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
                ContentPITExplanation = o.ContentPITExplanation,
                IsSS = o.IsSS,
            }).FirstOrDefault();
        }

        /// <summary>
        /// Builds a new entity from the model, saves it, and reports its key through newId and
        /// o.Id. The returned message is an empty string on every path that does not throw. A
        /// missing notice issued record for this customer raises a BusinessException before
        /// anything is added.
        /// </summary>
        public string InsertPersonalIncomeTax(PersonalIncomeTaxModel o, int UserID, out long newId)
        {
            string message = "";
            PersonalIncomeTax personalIncome = new PersonalIncomeTax();
            personalIncome.CustomerId = o.CustomerId;
            personalIncome.Pban = o.Pban;

            personalIncome.Status = o.Status;
            // Status comes from the model, but StatusHD is forced to 0 on every insert, whatever
            // the caller set.
            personalIncome.StatusHD = 0;
            personalIncome.TCTen = o.TCTen;
            personalIncome.TCMST = o.TCMST;
            personalIncome.TCDChi = o.TCDChi;
            personalIncome.TCSDThoai = o.TCSDThoai;
            personalIncome.NNTTen = o.NNTTen;
            personalIncome.NNTMST = o.NNTMST;
            personalIncome.NNTDChi = o.NNTDChi;
            personalIncome.NNTSDThoai = o.NNTSDThoai;
            personalIncome.NNTDCTDTu = o.NNTDCTDTu;
            personalIncome.NNTQTich = o.NNTQTich;
            personalIncome.NNTCNCTru = o.NNTCNCTru;
            personalIncome.NNTCMND = o.NNTCMND;
            personalIncome.NNTNgCCMND = o.NNTNgCCMND;
            personalIncome.NNTNCCMND = o.NNTNCCMND;
            personalIncome.TKTNhap = o.TKTNhap;
            personalIncome.BHiemBatBuoc = o.BHiemBatBuoc;
            personalIncome.Thangs = o.Thangs;
            personalIncome.Nam = o.Nam;
            personalIncome.TTNCThue = o.TTNCThue;
            personalIncome.TTNTThue = o.TTNTThue;
            personalIncome.SThue = o.SThue;
            personalIncome.STNCDNhan = o.STNCDNhan;
            // CreateDate uses DateTime.Now, while NLap below uses the base class's Now property.
            // The two timestamps come from different sources.
            personalIncome.CreateDate = DateTime.Now;
            personalIncome.CreateBy = o.CreateBy;
            personalIncome.THDon = o.THDon;
            personalIncome.MSCTu = o.MSCTu;
            personalIncome.KHCTu = o.KHCTu;
            // SCTu is always stored as 0 on insert, so any number in the model is ignored here.
            personalIncome.SCTu = 0;
            personalIncome.NLap = this.Now;
            personalIncome.NoticeissuedId = o.NoticeissuedId;
            personalIncome.GChu = o.GChu;
            // When the caller gives no template code, it is resolved through a chain. The notice
            // issued record (NoticeissuedId, or 0 when null) leads to its PersonalIncomeTaxTempt,
            // which leads to its customer document template (CusDocumentTemptId, or 0 when null),
            // and that template's Code is used. The code is written back into o as well as the
            // entity.
            if (string.IsNullOrEmpty(o.CusDocTemptCode))
            {
                var noticeissued = personIncomeTaxNoticeIssuedDAL.GetById(o.NoticeissuedId ?? 0);
                var personaltempt = personalIncomeTaxTemptDAL.GetById(noticeissued.PersonalIncomeTaxTemptId);
                var customerDocTempt = tblCusDocumentTemptDAL.GetById(personaltempt.CusDocumentTemptId ?? 0);
                o.CusDocTemptCode = customerDocTempt.Code;
            }
            personalIncome.CusDocTemptCode = o.CusDocTemptCode;
            personalIncome.Img2 = o.Img2;
            // This ownership check requires the notice issued Id to belong to o.CustomerId. It
            // runs after the template lookup above but before Add, so a failed check leaves
            // nothing staged for saving.
            var s = this.personIncomeTaxNoticeIssuedDAL.GetAll().Where(nti => nti.CustomerId == o.CustomerId && nti.Id == o.NoticeissuedId).FirstOrDefault();
            if (s == null)
            { throw new BusinessException("Không tìm thấy thông báo phát hành"); }
            this.personalIncomeDAL.Add(personalIncome);
            // Id is read only after SaveChanges, so any key the store assigns on save is the value
            // copied into o.Id and newId.
            this.SaveChanges();
           
            o.Id = personalIncome.Id;
            // The employee step runs after the tax record is already saved. An employee is matched
            // on the pair NNTMST and TCMST. With no match, a new employee is inserted with o's
            // TCMST. With a match, the fields from o overwrite that employee's fields.
            EmployeeBLL employee = new EmployeeBLL("");
            var found = employee.GetEmployeeByTaxCode(o.NNTMST, o.TCMST);
            if (found == null)
            {
                employee.InsertEmployee(new EmployeeModel()
                {
                    NNTTen = o.NNTTen,
                    NNTMST = o.NNTMST,
                    NNTDChi = o.NNTDChi,
                    NNTQTich = o.NNTQTich,
                    NNTCNCTru = o.NNTCNCTru,
                    NNTCMND = o.NNTCMND,
                    NNTNgCCMND = o.NNTNgCCMND,
                    NNTNCCMND = o.NNTNCCMND,
                    NNTSDThoai = o.NNTSDThoai,
                    TCMST = o.TCMST,
                    NNTDCTDTu = o.NNTDCTDTu
                });
            }
            else
            {
                // The found employee is updated and keeps its own TCMST.
                employee.UpdateEmployee(new EmployeeModel()
                {
                    Id = found.Id,
                    NNTTen = o.NNTTen,
                    NNTMST = o.NNTMST,
                    NNTDChi = o.NNTDChi,
                    NNTQTich = o.NNTQTich,
                    NNTCNCTru = o.NNTCNCTru,
                    NNTCMND = o.NNTCMND,
                    NNTNgCCMND = o.NNTNgCCMND,
                    NNTNCCMND = o.NNTNCCMND,
                    NNTSDThoai = o.NNTSDThoai,
                    TCMST = found.TCMST,
                    NNTDCTDTu = o.NNTDCTDTu
                });
            }
            // newId equals o.Id here, because both are read from the same saved entity.
            newId = personalIncome.Id;
            return message;
        }

        /// <summary>
        /// Overwrites a stored record with the model's values only when Id and CustomerId both
        /// match. When neither matches, the method returns without error and changes nothing. Every
        /// listed field is copied as is, including nulls. Pban, THDon, MSCTu, SCTu, TCMST,
        /// CusDocTemptCode, Img2, CreateBy and CreateDate are not touched.
        /// </summary>
        public void UpdatePersonalIncomeTax(PersonalIncomeTaxModel o, int UserID)
        {
            PersonalIncomeTax personalIncome = this.personalIncomeDAL.GetAll().Where(x => x.Id == o.Id && x.CustomerId == o.CustomerId).FirstOrDefault();
            if (personalIncome != null)
            {
                personalIncome.NoticeissuedId = o.NoticeissuedId;
                personalIncome.Status = o.Status;
                personalIncome.StatusHD = o.StatusHD;
                personalIncome.Notes = o.Notes;
                personalIncome.Email = o.Email;
                personalIncome.SentMailDate = o.SentMailDate;
                personalIncome.KHCTu = o.KHCTu;
                personalIncome.TCCTu = o.TCCTu;
                personalIncome.LCTCLQuan = o.LCTCLQuan;
                personalIncome.KHMSCTCLQuan = o.KHMSCTCLQuan;
                personalIncome.KHCTCLQuan = o.KHCTCLQuan;
                personalIncome.SCTCLQuan = o.SCTCLQuan;
                personalIncome.NLCTCLQuan = o.NLCTCLQuan;
                personalIncome.TCTen = o.TCTen;
                personalIncome.TCDChi = o.TCDChi;
                personalIncome.TCSDThoai = o.TCSDThoai;
                personalIncome.NNTTen = o.NNTTen;
                personalIncome.NNTMST = o.NNTMST;
                personalIncome.NNTDChi = o.NNTDChi;
                personalIncome.NNTQTich = o.NNTQTich;
                personalIncome.NNTCNCTru = o.NNTCNCTru;
                personalIncome.NNTCMND = o.NNTCMND;
                personalIncome.NNTNgCCMND = o.NNTNgCCMND;
                personalIncome.NNTNCCMND = o.NNTNCCMND;
                personalIncome.NNTSDThoai = o.NNTSDThoai;
                personalIncome.NNTDCTDTu = o.NNTDCTDTu;
                personalIncome.TKTNhap = o.TKTNhap;
                personalIncome.BHiemBatBuoc = o.BHiemBatBuoc;
                personalIncome.Thangs = o.Thangs;
                personalIncome.Nam = o.Nam;
                personalIncome.TTNCThue = o.TTNCThue;
                personalIncome.TTNTThue = o.TTNTThue;
                personalIncome.SThue = o.SThue;
                personalIncome.STNCDNhan = o.STNCDNhan;
                // UpdateDate and ModifiedBy come from the caller's model rather than being set
                // here, so the caller must fill them.
                personalIncome.UpdateDate = o.UpdateDate;
                personalIncome.ModifiedBy = o.ModifiedBy;
                personalIncome.GChu = o.GChu;
                personalIncome.NLap = o.NLap;

                this.personalIncomeDAL.Update(personalIncome);
                this.SaveChanges();
            }

        }

        /// <summary>
        /// Deletes a record only if it exists for this customer and has Status 1. Otherwise it
        /// throws a BusinessException. Before deleting, it restores the adjusted or replaced
        /// document this record points at and removes the matching link row. All changes are
        /// written by the one SaveChanges at the end.
        /// </summary>
        public void DeletePersonalIncomeTax(long id, int customerId)
        {
            var objSentDelete = this.personalIncomeDAL.GetAll().Where(x => x.Id == id && x.CustomerId == customerId).FirstOrDefault();
            if (objSentDelete == null)
            {
                throw new BusinessException("Không tồn tại chứng từ");
            }
            if (objSentDelete.Status != 1)
            {
                throw new BusinessException("Chỉ được xóa chứng từ mới");
            }
            // Null link Ids are turned into 0 so the > 0 tests below work. Because this is an
            // else-if, a record with both links set only undoes the adjustment link.
            objSentDelete.PITAdjustedId = objSentDelete.PITAdjustedId ?? 0;
            objSentDelete.PITChangeId = objSentDelete.PITChangeId ?? 0;
            // This record adjusts documentClear. The target stays marked as adjusted only while
            // another record of the same customer still adjusts it.
            if (objSentDelete.PITAdjustedId > 0)
            {
                var documentClear = this.personalIncomeDAL.GetAll().Where(x => x.Id == objSentDelete.PITAdjustedId && x.CustomerId == customerId).FirstOrDefault();
                // If no other record adjusts the same target, its IsAdjusted and AdjustedDate are
                // cleared. For example, deleting the only adjuster of document 10 resets document
                // 10 to unadjusted.
                if (this.personalIncomeDAL.GetAll().Where(e => e.PITAdjustedId == objSentDelete.PITAdjustedId && e.Id != objSentDelete.Id && e.CustomerId == customerId).Count() == 0)
                {
                    documentClear.IsAdjusted = null;
                    documentClear.AdjustedDate = null;
                    documentClear.UpdateDate = this.Now;
                    this.personalIncomeDAL.Update(documentClear);
                }
                else
                {
                    // When other adjusters remain, the target keeps IsAdjusted = 1 and takes
                    // AdjustedDate from the remaining adjuster with the latest DateStatusDK. For
                    // example, if documents 20 and 21 both adjust document 10 and 20 is deleted,
                    // document 10 takes 21's AdjustedDate.
                    var maxSInvoiceClear = this.personalIncomeDAL.GetAll().Where(e => e.PITAdjustedId == objSentDelete.PITAdjustedId && e.Id != objSentDelete.Id && e.CustomerId == customerId).OrderByDescending(f => f.DateStatusDK).FirstOrDefault();
                    documentClear.IsAdjusted = 1;
                    documentClear.AdjustedDate = maxSInvoiceClear.AdjustedDate;
                    documentClear.UpdateDate = this.Now;
                    this.personalIncomeDAL.Update(documentClear);
                }
                // The adjustment link row is found by AdjustedPITId equal to the deleted record's
                // Id and is removed in the same save.
                var pitAdjustedDocument = this.adjustedPITDocumentDAL.GetAll().Where(e => e.AdjustedPITId == objSentDelete.Id && e.CustomerID == objSentDelete.CustomerId).FirstOrDefault();
                this.adjustedPITDocumentDAL.Delete(pitAdjustedDocument);
            }
            else if (objSentDelete.PITChangeId > 0)
            {
                //document replaced
                var beenReplaced = this.personalIncomeDAL.GetAll().Where(e => e.CustomerId == objSentDelete.CustomerId && e.Id == objSentDelete.PITChangeId).FirstOrDefault();
                // replacingDocument and beenReplaced refer to the same entity. Setting its null
                // PITChangeId to 0 here is what the test and the lookup below rely on.
                var replacingDocument = beenReplaced;
                replacingDocument.PITChangeId = replacingDocument.PITChangeId ?? 0;
                // If the replaced document itself replaced an earlier one, it keeps IsChange = 2
                // and copies ChangedDate from that earlier document. Otherwise IsChange and
                // ChangedDate are cleared. For example, if B has PITChangeId 1 and C has
                // PITChangeId 2, deleting C sets B's ChangedDate to document 1's ChangedDate.
                if (replacingDocument.PITChangeId > 0)
                {
                    var beReplaced = this.personalIncomeDAL.GetAll().Where(e => e.CustomerId == objSentDelete.CustomerId && e.Id == beenReplaced.PITChangeId).FirstOrDefault();
                    beenReplaced.IsChange = 2;
                    beenReplaced.ChangedDate = beReplaced.ChangedDate;
                    beenReplaced.UpdateDate = this.Now;
                    this.personalIncomeDAL.Update(beenReplaced);
                }
                else
                {
                    beenReplaced.IsChange = null;
                    beenReplaced.ChangedDate = null;
                    beenReplaced.UpdateDate = this.Now;
                    this.personalIncomeDAL.Update(beenReplaced);
                }
                // The replacement link row is found by ReplacePITId equal to the deleted record's
                // Id and is removed in the same save.
                var documentReplace = this.tblReplacedPITDocumentDAL.GetAll().Where(e => e.CustomerID == objSentDelete.CustomerId && e.ReplacePITId == objSentDelete.Id).FirstOrDefault();
                this.tblReplacedPITDocumentDAL.Delete(documentReplace);
            }
            // The record is deleted last, and one SaveChanges writes it together with the restored
            // target and the removed link row.
            this.personalIncomeDAL.Delete(objSentDelete);
            this.SaveChanges();
        }

        /// <summary>
        /// Returns a query that has not run yet. Callers can add filters, sorting or paging, and
        /// the database is hit only when the result is enumerated. Unlike the single-record reads,
        /// this one projects ModifiedBy and UpdateDate. It leaves out ExplanationDate,
        /// ContentPITExplanation and IsSS.
        /// </summary>
        public IQueryable<PersonalIncomeTaxModel> GetAllByCustomerId(int CustomerId)
        {
            return this.personalIncomeDAL.GetAll().Where(e => e.CustomerId == CustomerId).Select(o => new PersonalIncomeTaxModel()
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
                ModifiedBy = o.ModifiedBy,
                UpdateDate = o.UpdateDate,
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
                Img2 = o.Img2
            });
        }
    }
}
