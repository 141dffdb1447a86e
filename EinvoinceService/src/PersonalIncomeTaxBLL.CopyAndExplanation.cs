/*
 * Holds the copy, revert, status-update and explanation operations for personal income tax
 * records, working through the data-access objects and SaveChanges inherited from or shared with
 * the rest of this partial class. CopyPersonalIncomeTax builds an unsaved model from an existing
 * record and may move it onto another notice that still has numbers left. CopyPITDocument clones
 * the stored entity as it is and saves it at once. The other methods load one record by customer
 * and id, change a few status fields, then call Update followed by SaveChanges.
 * GetPersonIncomeTaxByInfo is read-only and returns a projection that the caller can filter
 * further.
 */
using Einvoince.DAL;
using System.Linq;
using Library;
using Einvoince.Domain;
using System;

namespace Einvoince.Service
{
    public partial class PersonalIncomeTaxBLL : BLLBase
    {
        #region [Copy]
        /// <summary>
        /// Returns a new, unsaved model copied from record id of customerId, with a notice chosen
        /// so the copy can still get a number. The source notice is kept if it is still Using and
        /// CurrentNumber has not reached ToNumber. Otherwise the symbol's year is moved forward, or
        /// a later notice is taken. The copy starts with Id 0, SCTu 0 and the created status, and
        /// its signing fields are cleared.
        /// </summary>
        public PersonalIncomeTaxModel CopyPersonalIncomeTax(long id, int userId, int customerId)
        {
            // The record must belong to customerId. The lookup does not check the record's status.
            PersonalIncomeTax itemModel = personalIncomeDAL.GetAll().Where(e => e.CustomerId == customerId && e.Id == id).FirstOrDefault();
            string temptCode = itemModel.MSCTu;
            string symbol = itemModel.KHCTu;
            // A null NoticeissuedId becomes 0 here. This value is replaced whenever the search
            // below finds a notice.
            int noticeIssuedId = itemModel.NoticeissuedId ?? 0;
            // isFind is set only where a usable notice has been chosen. If it is still false after
            // the search, the method throws the shared "out of numbers" BusinessException.
            bool isFind = false;
            // Stays empty unless the source notice is kept. When empty, the code is looked up
            // later from the chosen template.
            string customerSampleCode = string.Empty;
            // Holds every non-deleted notice of this customer whose template has the same template
            // code as the source record (MSCTu). Both searches below pick from this set.
            var noticeIssuedList = personIncomeTaxNoticeIssuedDAL.GetAll().Join(personalIncomeTaxTemptDAL.GetAll(), n => n.PersonalIncomeTaxTemptId, t => t.Id, (n, t) => new { n, t }).Where(h => h.n.CustomerId == customerId && h.n.Status != EnumHelper.NoticeIssued.Status.Deleted && h.t.TemptCode == temptCode && h.t.CustomerID == customerId)
                                                               .Select(h => new PersonIncomeTaxNoticeIssuedModel
                                                               {
                                                                   Id = h.n.Id,
                                                                   TemptCode = h.t.TemptCode,
                                                                   Symbol = h.n.Symbol,
                                                                   Status = h.n.Status,
                                                                   CustomerId = h.n.CustomerId,
                                                                   NoticeissuedDate = h.n.NoticeissuedDate,
                                                                   CreateDate = h.n.CreateDate,
                                                                   ModifiedDate = h.n.ModifiedDate,
                                                                   FromNumber = h.n.FromNumber,
                                                                   ToNumber = h.n.ToNumber,
                                                                   CurrentNumber = h.n.CurrentNumber,
                                                                   PersonalIncomeTaxTemptId = h.n.PersonalIncomeTaxTemptId,
                                                                   TaxCode = h.t.Taxcode
                                                               });
            // This is the notice the source record was issued under. Its status, its
            // NoticeissuedDate and its remaining numbers decide which path is taken.
            PersonIncomeTaxNoticeIssuedModel currentNotice = noticeIssuedList.Where(f => f.CustomerId == customerId && f.Id == itemModel.NoticeissuedId).FirstOrDefault();
            int personalIncomeTaxTemptId = currentNotice.PersonalIncomeTaxTemptId;

            // A notice counts as used up when CurrentNumber equals ToNumber, or when its status is
            // not Using. For example, FromNumber 1, ToNumber 50 and CurrentNumber 50 takes this
            // branch.
            if (currentNotice.Status != EnumHelper.NoticeIssued.Status.Using || currentNotice.ToNumber == currentNotice.CurrentNumber)
            {
                // The symbol is expected to have at least three parts separated by '/'. The second
                // part is read as a year, and the first and third parts are kept.
                string[] sml = symbol.Split('/');
                int k = 0;
                string currentYear = string.Empty;
                if (int.TryParse(sml[1], out k))
                {
                    // The year is replaced only when it is earlier than the current year. A symbol
                    // with the current year, or one whose second part is not an integer, leaves
                    // currentYear empty, so the method throws.
                    if (k < this.Now.Year)
                    {
                        currentYear = this.Now.Year.ToString("D"); // Nam
                    }
                }

                if (!string.IsNullOrEmpty(currentYear))
                {
                    string newSymbol = string.Empty;
                    // For example, "X/2023/Y" with Now.Year 2024 gives "X/2024/Y". The "D" format
                    // writes the year as plain digits.
                    newSymbol = string.Join("/", sml[0], currentYear, sml[2]);
                    // Checks whether a notice with the rolled-forward symbol is in use and still
                    // has numbers left (ToNumber > CurrentNumber).
                    var currentSymbol = noticeIssuedList.Where(f => f.Symbol == newSymbol && f.Status == EnumHelper.NoticeIssued.Status.Using && f.ToNumber > f.CurrentNumber).FirstOrDefault();
                    if (currentSymbol == null)
                    {
                        newSymbol = string.Empty;
                        // Fallback path: takes the first notice in use with numbers left whose
                        // NoticeissuedDate is no earlier than the source notice's, whatever its
                        // symbol.
                        var notice = noticeIssuedList.Where(f => f.NoticeissuedDate >= currentNotice.NoticeissuedDate
                                                                    && f.Status == EnumHelper.NoticeIssued.Status.Using && f.ToNumber > f.CurrentNumber).FirstOrDefault();
                        if (notice == null)
                        {
                            throw new BusinessException("Số chứng từ đã hết");
                        }

                        symbol = notice.Symbol;
                        noticeIssuedId = notice.Id;
                        // The template id changes along with the notice. This changes which
                        // customer document template code is looked up below.
                        personalIncomeTaxTemptId = notice.PersonalIncomeTaxTemptId;
                        isFind = true;
                    }
                    else
                    {
                        noticeIssuedId = currentSymbol.Id;
                        symbol = currentSymbol.Symbol;
                        personalIncomeTaxTemptId = currentSymbol.PersonalIncomeTaxTemptId;
                        isFind = true;
                    }
                }
            }
            else
            {
                // The source notice can still issue numbers, so the copy keeps that notice and the
                // source's customer template code. The template lookup below is skipped.
                isFind = true;
                noticeIssuedId = currentNotice.Id;
                customerSampleCode = itemModel.CusDocTemptCode;
            }

            if (!isFind)
            {
                throw new BusinessException("Số chứng từ đã hết");
            }

            // Everything below copies the payer and taxpayer details and the income and tax
            // amounts from the source. Numbering, signing, document code, notes and GChu are
            // reset, so the copy must be signed and numbered again.
            PersonalIncomeTaxModel pitNew = new PersonalIncomeTaxModel();
            pitNew.Id = 0;
            pitNew.CustomerId = itemModel.CustomerId;
            pitNew.BranchId = itemModel.BranchId;
            pitNew.THDon = itemModel.THDon;
            pitNew.Pban = itemModel.Pban;
            pitNew.MSCTu = temptCode;
            pitNew.KHCTu = symbol;
            pitNew.NoticeissuedId = noticeIssuedId;
            pitNew.SCTu = 0;
            pitNew.NLap = Now;
            pitNew.DateOfSign = null;
            pitNew.SignXmlFile = null;
            pitNew.IvoiceUrl = null;
            // StatusHD 0 is written as a literal here, while RevertPersonalIncomeTax sets
            // TaxResponseStatus.Waiting.
            pitNew.Status = EnumHelper.PersonalIncomeTax.Status.CreatedDescription;
            pitNew.StatusHD = 0;
            if (string.IsNullOrEmpty(customerSampleCode))
            {
                // Finds the customer document template linked through CusDocumentTemptId to the
                // chosen tax template, restricted to this customer, and keeps only its Code.
                customerSampleCode = (from t in personalIncomeTaxTemptDAL.GetAll()
                                      join c in tblCusDocumentTemptDAL.GetAll() on t.CusDocumentTemptId equals c.Id
                                      where t.Id == personalIncomeTaxTemptId && t.CustomerID == customerId
                                      select new CusIvoiceTemptModel
                                      {
                                          Id = c.Id,
                                          CustomerID = t.CustomerID,
                                          Code = c.Code,
                                          Type = c.Type,
                                          Name = c.Name,
                                          Status = c.Status,
                                          InvoiceType = c.DocumentType
                                      }).FirstOrDefault().Code;
            }
            pitNew.CusDocTemptCode = customerSampleCode;

            pitNew.DocumentCode = null;
            pitNew.GChu = null;
            pitNew.Notes = null;

            pitNew.CreateBy = userId;
            pitNew.CreateDate = Now;
            pitNew.TCTen = itemModel.TCTen;
            pitNew.TCMST = itemModel.TCMST;
            pitNew.TCDChi = itemModel.TCDChi;
            pitNew.TCSDThoai = itemModel.TCSDThoai;
            pitNew.NNTTen = itemModel.NNTTen;
            pitNew.NNTQTich = itemModel.NNTQTich;
            pitNew.NNTCNCTru = itemModel.NNTCNCTru;
            pitNew.NNTSDThoai = itemModel.NNTSDThoai;
            pitNew.NNTDChi = itemModel.NNTDChi;
            pitNew.NNTDCTDTu = itemModel.NNTDCTDTu;
            pitNew.NNTMST = itemModel.NNTMST;
            pitNew.NNTCMND = itemModel.NNTCMND;
            pitNew.NNTNgCCMND = itemModel.NNTNgCCMND;
            pitNew.NNTNCCMND = itemModel.NNTNCCMND;
            pitNew.TKTNhap = itemModel.TKTNhap;
            pitNew.Thangs = itemModel.Thangs;
            pitNew.Nam = itemModel.Nam;
            pitNew.BHiemBatBuoc = itemModel.BHiemBatBuoc;
            pitNew.TTNCThue = itemModel.TTNCThue;
            pitNew.TTNTThue = itemModel.TTNTThue;
            pitNew.SThue = itemModel.SThue;
            pitNew.STNCDNhan = itemModel.STNCDNhan;

            return pitNew;
        }

        /// <summary>
        /// Copy
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public long CopyPITDocument(long id, int userId)
        {
            // Unlike CopyPersonalIncomeTax, this copies the stored entity as it is. It keeps the
            // same notice, MSCTu, KHCTu and CusDocTemptCode, does no check on remaining numbers,
            // and does not filter by customer.
            PersonalIncomeTax itemModel = personalIncomeDAL.GetById(id);
            PersonalIncomeTax pitNew = new PersonalIncomeTax();
            pitNew.Id = 0;
            pitNew.CustomerId = itemModel.CustomerId;
            pitNew.BranchId = itemModel.BranchId;
            pitNew.NoticeissuedId = itemModel.NoticeissuedId;
            pitNew.THDon = itemModel.THDon;
            pitNew.Pban = itemModel.Pban;
            pitNew.MSCTu = itemModel.MSCTu;
            pitNew.KHCTu = itemModel.KHCTu;
            pitNew.SCTu = 0;
            pitNew.NLap = Now;
            pitNew.DateStatusDK = null;
            pitNew.SignedXML = null;
            pitNew.IvoiceUrl = null;
            pitNew.Status = EnumHelper.PersonalIncomeTax.Status.CreatedDescription;
            pitNew.StatusHD = 0;

            pitNew.CusDocTemptCode = itemModel.CusDocTemptCode;
            pitNew.DocumentCode = null;
            pitNew.GChu = null;
            pitNew.Notes = null;

            pitNew.CreateBy = userId;
            pitNew.CreateDate = Now;
            pitNew.TCTen = itemModel.TCTen;
            pitNew.TCMST = itemModel.TCMST;
            pitNew.TCDChi = itemModel.TCDChi;
            pitNew.TCSDThoai = itemModel.TCSDThoai;
            pitNew.NNTTen = itemModel.NNTTen;
            pitNew.NNTQTich = itemModel.NNTQTich;
            pitNew.NNTCNCTru = itemModel.NNTCNCTru;
            pitNew.NNTSDThoai = itemModel.NNTSDThoai;
            pitNew.NNTDChi = itemModel.NNTDChi;
            pitNew.NNTDCTDTu = itemModel.NNTDCTDTu;
            pitNew.NNTMST = itemModel.NNTMST;
            pitNew.NNTCMND = itemModel.NNTCMND;
            pitNew.NNTNgCCMND = itemModel.NNTNgCCMND;
            pitNew.NNTNCCMND = itemModel.NNTNCCMND;
            // KTNhap and Thang are copied here. CopyPersonalIncomeTax does not set them on its
            // model.
            pitNew.KTNhap = itemModel.KTNhap;
            pitNew.TKTNhap = itemModel.TKTNhap;
            pitNew.Thang = itemModel.Thang;
            pitNew.Thangs = itemModel.Thangs;
            pitNew.Nam = itemModel.Nam;
            pitNew.BHiemBatBuoc = itemModel.BHiemBatBuoc;
            pitNew.TTNCThue = itemModel.TTNCThue;
            pitNew.TTNTThue = itemModel.TTNTThue;
            pitNew.SThue = itemModel.SThue;
            pitNew.STNCDNhan = itemModel.STNCDNhan;

            // The clone is persisted right away, so the caller gets the id of a stored row, not a
            // model to edit.
            personalIncomeDAL.Add(pitNew);
            SaveChanges();

            // Returns whatever value Id holds after SaveChanges. It was 0 before Add.
            return pitNew.Id;

        }
        #endregion

        #region [UpdateTaxResponseStatus]
        /// <summary>
        /// Writes only the tax response status (StatusHD), the modifier and the update time. The
        /// record is matched on both model.CustomerId and model.Id.
        /// </summary>
        public void UpdateTaxResponseStatus(PersonalIncomeTaxModel model)
        {
            PersonalIncomeTax itemModel = personalIncomeDAL.GetAll().Where(e => e.CustomerId == model.CustomerId && e.Id == model.Id).FirstOrDefault();
            itemModel.StatusHD = model.StatusHD;
            itemModel.ModifiedBy = model.ModifiedBy;
            itemModel.UpdateDate = Now;
            personalIncomeDAL.Update(itemModel);
            this.SaveChanges();
        }
        #endregion

        #region [Revert]
        /// <summary>
        /// Returns a record to the created state so it can be signed again: it clears the signing
        /// date, signed XML, URL and document code, and sets SCTu back to 0 and StatusHD to
        /// Waiting. An unknown Id does nothing. The lookup uses Id only, not customer.
        /// </summary>
        public void RevertPersonalIncomeTax(long Id)
        {
            PersonalIncomeTax invoice = personalIncomeDAL.GetAll().Where(e => e.Id == Id).FirstOrDefault();
            if (invoice != null)
            {
                invoice.Status = EnumHelper.PersonalIncomeTax.Status.CreatedDescription;
                invoice.StatusHD = EnumHelper.TaxResponseStatus.Waiting;
                invoice.IvoiceUrl = null;
                invoice.DateStatusDK = null;
                invoice.SignedXML = null;
                invoice.DocumentCode = null;
                invoice.SCTu = 0;
                personalIncomeDAL.Update(invoice);
                this.SaveChanges();
            }
        }
        #endregion

        #region [UpdateNewOrExplanation]
        /// <summary>
        ///     Cập nhật giải trình chứng từ khấu trừ thuế TNCN
        /// </summary>
        /// <param name="id"></param>
        /// <param name="customerId"></param>
        /// <param name="userId"></param>
        /// <param name="branchId"></param>
        /// <param name="content"></param>
        /// <exception cref="BusinessException"></exception>
        public void UpdateNewOrExplanationStatus(long id, int customerId, int userId, int branchId = 0, string content = "", bool isNewPersonalIncomeTax = false)
        {
            // The record must match both id and customerId. Passing branchId 0 or less skips the
            // branch filter.
            var model = personalIncomeDAL.GetAll().Where(e => e.Id == id && e.CustomerId == customerId);
            if (branchId > 0)
            {
                model = model.Where(e => e.BranchId == branchId);
            }

            // Only records in the Publish or PITExplanation status are candidates. Any other
            // status ends in the first BusinessException, even if the record exists.
            PersonalIncomeTax pit = model.Where(e => e.Status == EnumHelper.PersonalIncomeTax.Status.Publish || e.Status == EnumHelper.PersonalIncomeTax.Status.PITExplanation).FirstOrDefault();
            if (pit == null)
            {
                throw new BusinessException("Không thể tìm thấy chứng từ hợp lệ để cập nhật");
            }

            if (pit.Status == EnumHelper.PersonalIncomeTax.Status.CreatedDescription)
            {
                throw new BusinessException("Chứng từ chưa ký không được phép giải trình");
            }

            // A record is also refused when its IsAdjusted flag converts to a positive integer,
            // whatever its status.
            if (pit.Status == EnumHelper.PersonalIncomeTax.Status.Adjusted || pit.Status == EnumHelper.PersonalIncomeTax.Status.AdjustedED || pit.IsAdjusted.ToInt() > 0)
            {
                throw new BusinessException("Chứng từ điều chỉnh không được phép giải trình");
            }

            // The same rule applies to replacement records, using the Changed statuses and the
            // IsChange flag.
            if (pit.Status == EnumHelper.PersonalIncomeTax.Status.Changed || pit.Status == EnumHelper.PersonalIncomeTax.Status.ChangedED || pit.IsChange.ToInt() > 0)
            {
                throw new BusinessException("Chứng từ thay thế không được phép giải trình");
            }

            if (pit != null)
            {
                // isNewPersonalIncomeTax true marks the record as explained, stamps
                // ExplanationDate and stores the content. False sets it back to Publish and clears
                // both, which undoes an explanation.
                pit.Status = isNewPersonalIncomeTax ? EnumHelper.PersonalIncomeTax.Status.PITExplanation : EnumHelper.PersonalIncomeTax.Status.Publish;
                pit.ModifiedBy = userId;
                pit.UpdateDate = Now;
                pit.ExplanationDate = isNewPersonalIncomeTax ? Now : default(DateTime?);
                // The content goes through ToStringNull before it is stored.
                pit.ContentPITExplanation = isNewPersonalIncomeTax ? content.ToStringNull() : null;
                personalIncomeDAL.Update(pit);
                this.SaveChanges();
            }
            else
            {
                throw new BusinessException("Không thể tìm thấy chứng từ hợp lệ để cập nhật");
            }
        }
        #endregion

        /// <summary>
        /// Returns a query projection, not loaded data. The default customerId 0 matches only rows
        /// whose CustomerId is 0. An id of 0 or less returns every record of the customer.
        /// </summary>
        public IQueryable<PersonalIncomeTaxModel> GetPersonIncomeTaxByInfo(int customerId = 0, long id = 0)
        {
            var model = personalIncomeDAL.GetAll().Where(e => e.CustomerId == customerId);
            if (id > 0)
            {
                model = model.Where(e => e.Id == id);
            }
            return model.Select(o => new PersonalIncomeTaxModel
            {
                Id = o.Id,
                NoticeissuedId = o.NoticeissuedId,
                Status = o.Status,
                StatusHD = o.StatusHD,
                CustomerId = o.CustomerId,
                BranchId = o.BranchId,
                Notes = o.Notes,
                Email = o.Email,
                SentMailDate = o.SentMailDate,
                Pban = o.Pban,
                THDon = o.THDon,
                MSCTu = o.MSCTu,
                KHCTu = o.KHCTu,
                SCTu = o.SCTu,
                NLap = o.NLap,
                TCCTu = o.TCCTu,
                LCTCLQuan = o.LCTCLQuan,
                KHMSCTCLQuan = o.KHMSCTCLQuan,
                KHCTCLQuan = o.KHCTCLQuan,
                SCTCLQuan = o.SCTCLQuan,
                NLCTCLQuan = o.NLCTCLQuan,
                GChu = o.GChu,
                TCTen = o.TCTen,
                TCMST = o.TCMST,
                TCDChi = o.TCDChi,
                TCSDThoai = o.TCSDThoai,
                NNTTen = o.NNTTen,
                NNTMST = o.NNTMST,
                NNTDChi = o.NNTDChi,
                NNTQTich = o.NNTQTich,
                NNTCNCTru = o.NNTCNCTru,
                NNTCMND = o.NNTCMND,
                NNTNgCCMND = o.NNTNgCCMND,
                NNTNCCMND = o.NNTNCCMND,
                NNTSDThoai = o.NNTSDThoai,
                NNTDCTDTu = o.NNTDCTDTu,
                TKTNhap = o.TKTNhap,
                BHiemBatBuoc = o.BHiemBatBuoc,
                Thangs = o.Thangs,
                Nam = o.Nam,
                TTNCThue = o.TTNCThue,
                TTNTThue = o.TTNTThue,
                SThue = o.SThue,
                STNCDNhan = o.STNCDNhan,
                CreateDate = o.CreateDate,
                UpdateDate = o.UpdateDate,
                IvoiceUrl = o.IvoiceUrl,
                DateOfSign = o.DateStatusDK,
                SignXmlFile = o.SignedXML,
                DocumentCode = o.DocumentCode,
                CusDocTemptCode = o.CusDocTemptCode,
                IsAdjusted = o.IsAdjusted,
                IsChange = o.IsChange,
                PITAdjustedId = o.PITAdjustedId,
                PITChangeId = o.PITChangeId,
                AdjustedDate = o.AdjustedDate,
                ChangedDate = o.ChangedDate,
                CancelledDate = o.CancelledDate,
                CancelledReason = o.CancelledReason,
                UrlPITDelete = o.UrlPITDelete
            });
        }

        #region [Giai phap hoa don mau]
        /// <summary>
        ///     Giai phap hoa don mau
        /// </summary>
        /// <param name="taxcode"></param>
        /// <param name="temptcode"></param>
        /// <param name="symbol"></param>
        public void SolveSample(string taxcode, string temptcode, string symbol, int userId, int status1 = 0, int status2 = 0)
        {
            // The stored Taxcode is trimmed before comparing, but the taxcode argument is not, so
            // the argument must come in already trimmed.
            var customer = customerDAL.GetAll().Where(e => e.Taxcode.Trim() == taxcode).FirstOrDefault();
            if (customer == null)
            {
                throw new BusinessException("MST không tồn tại");
            }

            // Moves the template from status1 to status2. The template must match the customer,
            // the template code and the symbol, and must currently be in status1. Otherwise the
            // exception message picks its wording by whether status1 is 1.
            var temptModel = personalIncomeTaxTemptDAL.GetAll().Where(e => e.CustomerID == customer.Id && e.TemptCode == temptcode && e.Symbol == symbol && e.Status == status1).FirstOrDefault();
            if (temptModel == null)
            {
                throw new BusinessException($"Không tìm thấy mẫu số, ký hiệu với trạng thái {(status1 == 1 ? "chưa duyệt" : "đã duyệt")}");
            }

            temptModel.Status = status2;
            temptModel.ModifiedBy = userId;
            // Stamps DateTime.Now directly, where the other methods in this class use the Now
            // member.
            temptModel.ModifiedDate = DateTime.Now;
            personalIncomeTaxTemptDAL.Update(temptModel);
            this.SaveChanges();
        }
        #endregion
    }
}
