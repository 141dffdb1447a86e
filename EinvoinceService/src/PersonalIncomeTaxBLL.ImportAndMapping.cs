/*
 * Builds, saves and checks personal income tax withholding documents for one customer. The import
 * turns each row model into a draft PersonalIncomeTax entity. Issuer fields come from a chosen
 * template, a form number and a notice that must have status 2. All rows are added, then saved
 * with one SaveChanges, and the method reports how many got an Id and the STT values of those that
 * did not. Upload history rows are written and read per customer, and adjusted or replaced records
 * are fetched with optional filters and merged into one ProcessedDocumentModel.
 * ValidatePITDocument checks the customer, template code and symbol, and the issued notice's
 * remaining numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service
{
    public partial class PersonalIncomeTaxBLL : BLLBase
    {
        #region Functions

        /// <summary>
        /// Returns the number of rows that got an Id, as a string. failedIndex receives the
        /// comma-joined STT values of rows whose Id is still 0 after saving. Every lookup check
        /// runs before any row is built, so a bad notice or template id throws BusinessException
        /// before anything is added. An empty models list builds no rows, returns "0" and sets
        /// failedIndex to an empty string.
        /// </summary>
        public string ImportListPITDraftModel(List<PITImportModel> models, int noticeIssueId, int PITTemptId, string temptCode, string symbol,
            int customerId, int userId, out string failedIndex)
        {
            // Ids of zero or less fail before any lookup; the later lookup failures reuse the same
            // message.
            if (noticeIssueId <= 0)
            {
                throw new BusinessException("Không tìm thấy thông báo phát hành đang sử dụng");
            }

            if (PITTemptId <= 0)
            {
                throw new BusinessException("Không tìm thấy mẫu chứng từ đang sử dụng");
            }

            var noticeIssueBLL = new PersonIncomeTaxNoticeIssuedBLL();
            // Only notices returned for customerId are searched, so a notice id that belongs to
            // another customer is treated as missing.
            var noticeIssue = noticeIssueBLL.GetAllByCustomerId(customerId)
                .Where(o => o.Id == noticeIssueId).FirstOrDefault();
            if (noticeIssue == null)
            {
                throw new BusinessException("Không tìm thấy thông báo phát hành đang sử dụng");
            }

            // Only a Status of exactly 2 is accepted; any other value gives the same error as a
            // missing notice.
            if (noticeIssue.Status != 2)
            {
                throw new BusinessException("Không tìm thấy thông báo phát hành đang sử dụng");
            }

            var formNoBLL = new PersonalIncomeTaxFormNoBLL();
            // The form is looked up by a fixed code, and its Name goes into THDon on every
            // imported row.
            var formNo = formNoBLL.GetFormNoByCode("03/TNCN");

            var PITTemptBLL = new PersonalIncomeTaxTemptBLL();
            // The template must be one of the customer's sample histories; its name, tax code,
            // address, phone and Img2 are copied onto every row.
            var pITTempt = PITTemptBLL.GetListSampleHistories(customerId)
                .Where(o => o.Id == PITTemptId).FirstOrDefault();
            if (pITTempt == null)
            {
                throw new BusinessException("Không tìm thấy mẫu chứng từ đang sử dụng");
            }
            // Keeps each built entity so its Id can be read after the single SaveChanges below.
            List<PersonalIncomeTax> lstPersonalIncomeTaxPending = new List<PersonalIncomeTax>();
            PersonalIncomeTax pIT;
            foreach (var p in models)
            {
                // A new entity per row: issuer data comes from the template, notice and form, and
                // taxpayer data comes from the row model.
                pIT = new PersonalIncomeTax();
                // Id starts at 0, and a row whose Id is still 0 after SaveChanges is reported as
                // failed.
                pIT.Id = 0;
                pIT.CustomerId = customerId;
                pIT.BranchId = null;
                pIT.NoticeissuedId = CGlobal.ToInt(noticeIssueId);
                pIT.THDon = CGlobal.ToStringNull(formNo.Name); // Tên "03/TNCN"
                pIT.Pban = CGlobal.ToStringEmpty(System.Configuration.ConfigurationSettings.AppSettings["XMLVersion"]);
                pIT.MSCTu = CGlobal.ToStringNull(temptCode); // MSCTu
                pIT.KHCTu = CGlobal.ToStringNull(symbol);    // KHCTu
                pIT.SCTu = CGlobal.ToInt(0);                 // SCTu
                pIT.NLap = Now;                           //    NLap
                pIT.DateStatusDK = null;                     // DateStatusDK
                pIT.SignedXML = null;                        // SignedXML
                pIT.IvoiceUrl = null;                        // IvoiceUrl
                // Every imported row starts with Status 1 and StatusHD 0, and SCTu starts at 0.
                pIT.Status = (short)1;                      // Status
                pIT.StatusHD = (short)0;
                pIT.DocumentCode = null;                    // DocumentCode
                pIT.GChu = null;                                // GChu
                // Puts the row's STT after a '|' separator so that it can be recovered later. For
                // example, STT 7 gives Notes ending in "|7", which the failure report below splits
                // back into "7".
                pIT.Notes = CGlobal.ToStringEmpty(pIT.Notes) + "|" + p.STT;                  // Notes
                pIT.CreateBy = userId;
                pIT.CreateDate = Now;

                //3. Thông tin TCKHAU - Thông tin Tổ chức khấu trừ thuế
                //1. Tên Tổ chức khấu trừ thuế
                pIT.TCTen = CGlobal.ToStringNull(pITTempt.Name);
                //2. MST của tổ chức khấu trừ thuế
                pIT.TCMST = CGlobal.ToStringNull(pITTempt.Taxcode);
                //3. Địa chỉ
                pIT.TCDChi = CGlobal.ToStringNull(pITTempt.Address);
                //4. Số điện thoại
                pIT.TCSDThoai = CGlobal.ToStringNull(pITTempt.PhoneNumber);

                //4. Thông tin NNT - Thông tin người nộp thuế (Thông tin cá nhân)
                //1. Cá nhân người nộp thuế
                pIT.NNTTen = CGlobal.ToStringNull(p.NguoiNopThue_Ten);
                //2. Quốc tịch
                pIT.NNTQTich = CGlobal.ToStringNull(p.Quoc_Tich);
                //3. Cá nhân cư trú: 1: có; 0: Không
                if (p.CaNhanCuTru == 1)
                {
                    pIT.NNTCNCTru = 1;
                }
                else if (p.CaNhanCuTru == 0)
                {
                    pIT.NNTCNCTru = 0;
                }
                else
                {
                    // Any value other than 1 or 0, including no value, leaves NNTCNCTru null.
                    pIT.NNTCNCTru = null;
                }

                //4. Số điện thoại
                pIT.NNTSDThoai = CGlobal.ToStringNull(p.SoDienThoai);
                //5. Địa chỉ
                pIT.NNTDChi = CGlobal.ToStringNull(p.DiaChi);
                //6. Địa chỉ điện tử
                pIT.NNTDCTDTu = null;
                //7. MST
                pIT.NNTMST = CGlobal.ToStringNull(p.MST);
                //8. Số CMT/
                pIT.NNTCMND = CGlobal.ToStringNull(p.CMND_CCCD_HoChieu);
                //9. Ngcấp CMT
                DateTime ngayCap = System.DateTime.Today;
                // TryParse always overwrites the initial Today value, so a missing or unparsable
                // Ngay_cap stores null and never today's date. Parsing uses the current culture's
                // date format.
                if (DateTime.TryParse(CGlobal.ToStringNull(p.Ngay_cap), out ngayCap))
                {
                    pIT.NNTNgCCMND = ngayCap;
                }
                else
                {
                    pIT.NNTNgCCMND = null;
                }
                //10. Noi Cap CMT
                pIT.NNTNCCMND = CGlobal.ToStringNull(p.Noi_cap);

                //6. Thông tin chứng từ khấu trừ thuế TNCN
                //1. Khoản thu nhập
                pIT.KTNhap = null;
                //2. Khoản thu nhập
                pIT.TKTNhap = CGlobal.ToStringNull((p.Khoan_thu_nhap));

                //3. Thời gian trả thu nhập (Tháng/năm)
                pIT.Thang = null;

                // The lookup depends only on pITTempt, so every row gets the same CusDocTemptCode.
                // A missing CusDocumentTemptId becomes 0, and a missing template gives an empty
                // code.
                var tblCusDocumentTemptModel = tblCusDocumentTemptDAL.GetById((long)(pITTempt.CusDocumentTemptId ?? 0));
                pIT.CusDocTemptCode = tblCusDocumentTemptModel == null ? string.Empty : tblCusDocumentTemptModel.Code;

                // For the Monthly type only Tu_thang is used: Tu_thang 3 gives "3", null gives "",
                // and Den_thang is ignored.
                if (GetDocumentTypeByCode(pIT.CusDocTemptCode) == (short)Einvoince.Domain.CGlobal.CustomeDocumentType.Monthly)
                {
                    pIT.Thangs = p.Tu_thang == null ? "" : p.Tu_thang.Value.ToString("D");
                }
                else
                {
                    // For other types both bounds must be above 0 to form a range.
                    if ((p.Tu_thang != null && p.Tu_thang > 0) &&
                        (p.Den_thang != null && p.Den_thang > 0))
                    {
                        // The two values are kept in the given order: Tu_thang 3 and Den_thang 5
                        // give "3,5".
                        pIT.Thangs = string.Join(",", p.Tu_thang, p.Den_thang);
                    }
                    else if ((p.Tu_thang != null && p.Tu_thang > 0) &&
                            p.Den_thang == null)
                    {
                        // Only a start month: Tu_thang 4 with Den_thang null gives "4".
                        pIT.Thangs = p.Tu_thang.Value.ToString("D");
                    }
                    else if (p.Tu_thang == null &&
                            (p.Den_thang != null && p.Den_thang > 0))
                    {
                        // Only an end month: Den_thang 6 with Tu_thang null gives "6".
                        pIT.Thangs = p.Den_thang.Value.ToString("D");
                    }
                    else if (p.Tu_thang == null &&
                            p.Den_thang == null)
                    {
                        pIT.Thangs = "";
                    }
                    else
                    {
                        // Reached when a given month is zero or negative. For example, Tu_thang 0
                        // with Den_thang 5, or Tu_thang null with Den_thang 0, both leave Thangs
                        // empty.
                        pIT.Thangs = "";
                    }
                }

                //4. Năm
                pIT.Nam = CGlobal.ToInt(p.Nam);
                //5. Số tiền bảo hiểm bắt buộc nộp (nếu có)
                pIT.BHiemBatBuoc = CGlobal.ToDecimal(p.Baohiem_batbuoc);
                //6. Tổng thu nhập chịu thuế
                pIT.TTNCThue = CGlobal.ToDecimal(p.Tong_thu_nhap_chiu_thue);
                //7. Tổng thu nhập tính thuế
                pIT.TTNTThue = CGlobal.ToDecimal(p.Tong_thu_nhap_tinh_thue);
                //8. TNCN đã khấu trừ
                pIT.SThue = CGlobal.ToDecimal(p.ThueTNCN_dakhautru);
                //9. Thu nhập còn được nhận
                pIT.STNCDNhan = CGlobal.ToDecimal(p.ThuNhapConDuocNhan);

                pIT.Img2 = CGlobal.ToStringNull(pITTempt.Img2);

                // Each entity is passed to the data layer and also kept in the pending list, so
                // its Id can be inspected after the save.
                personalIncomeDAL.Add(pIT);
                lstPersonalIncomeTaxPending.Add(pIT);

            }
            // One SaveChanges covers all rows. Ids are then read from the same entity instances,
            // so a row counts as saved only when its Id is above 0.
            SaveChanges();
            var lstPersonalIncomeRecord = lstPersonalIncomeTaxPending.Where(e => e.Id > 0).ToList();
            // Rows still at Id 0 are taken as failed, and only their Notes are kept to recover the
            // STT values.
            var lstNotaFail = lstPersonalIncomeTaxPending.Where(e => e.Id == 0).Select(nt => nt.Notes).ToList();
            string failedIndexStr = "";
            if (lstNotaFail.Count > 0)
            {

                string comma = "";
                foreach (var item in lstNotaFail)
                {
                    // Takes the segment after the last '|'. For example, "|7" splits into "" and
                    // "7", and "7" is appended; failures with STT 3 and 9 produce "3,9".
                    var arr = item.Split('|');
                    failedIndexStr += comma + arr[(arr.Length - 1)];
                    comma = ",";
                }
            }
            failedIndex = failedIndexStr;
            // The result is the saved count as text, for example "12" when 12 rows received Ids.
            return lstPersonalIncomeRecord.Count().ToString();
        }

        /// <summary>
        /// Add Upload Personal Income Tax
        /// </summary>
        /// <param name="data"></param>
        public void AddHistoryUploadDraftInvoice(UploadHistoryDocumentModel data)
        {
            // Finds the customer's template with Status 2 matching the upload's code and symbol.
            // When one is found, its Type is copied onto the history row.
            var pITTempt = personalIncomeTaxTemptDAL.GetAll()
                .FirstOrDefault(e => e.CustomerID == data.CustomerId
                && e.TemptCode == data.TemptCode
                && e.Symbol == data.Symbol
                && e.Status == 2);

            // Copies every upload field except Id and Type. Type stays at its default unless a
            // matching template is found.
            var model = new UploadHistoryDocument()
            {
                FileName = data.FileName,
                TemptCode = data.TemptCode,
                Symbol = data.Symbol,
                UserId = data.UserId,
                DateUpload = data.DateUpload,
                Status = data.Status,
                CustomerId = data.CustomerId,
                Error = data.Error,
                UserName = data.UserName,
            };
            if (pITTempt != null)
            {
                model.Type = pITTempt.Type;
            }
            // Each call adds one history row and saves immediately, independent of any import
            // save.
            uploadHistoryDocumentDAL.Add(model);
            SaveChanges();
        }

        /// <summary>
        /// Filters by exact CustomerId; the default 0 matches only rows stored with CustomerId 0.
        /// The result is a deferred query, so the projection runs when the caller enumerates it,
        /// and callers can add filters before that.
        /// </summary>
        public IQueryable<UploadHistoryDocumentModel> GetUploadDocumentHistory(int CustomerId = 0)
        {
            return uploadHistoryDocumentDAL.GetAll().Where(e => e.CustomerId == CustomerId).Select(f => new UploadHistoryDocumentModel()
            {
                Id = f.Id,
                FileName = f.FileName,
                TemptCode = f.TemptCode,
                Symbol = f.Symbol,
                UserId = f.UserId,
                DateUpload = f.DateUpload,
                Status = f.Status,
                CustomerId = f.CustomerId,
                Error = f.Error,
                UserName = f.UserName,
                Type = f.Type
            });
        }

        /// <summary>
        /// Proccessed invoice
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="personalIncomeTaxId"></param>
        /// <param name="customerID"></param>
        /// <param name="notCanceled"></param>
        /// <returns></returns>
        public AdjustedDocumentModel GetAdjustedPersonalIncomeTax(long Id, long personalIncomeTaxId, int customerID, bool notCanceled = false)
        {
            // The filters combine with AND. Id and personalIncomeTaxId are ignored when they are 0
            // or less, so passing only customerID returns the first adjusted record of that
            // customer.
            var query = adjustedPITDocumentDAL.GetAll().Where(e => e.CustomerID == customerID);

            if (Id > 0)
            {
                query = query.Where(e => e.Id == Id);
            }
            if (personalIncomeTaxId > 0)
            {
                // Matches either side of the link, so both the original document's id and the
                // adjusting document's id find the same record.
                query = query.Where(e => e.AdjustedPITId == personalIncomeTaxId || e.PersonalIncomeTaxId == personalIncomeTaxId);
            }
            if (notCanceled)
            {
                // With notCanceled, records whose Status is Deleted are excluded.
                query = query.Where(e => e.Status != (short)CGlobal.StatusProcessedInvoices.Deleted);
            }

            // Returns null when nothing matches. No ordering is applied, so with several matches
            // the result is whichever row the query yields first.
            return query.Select(e => new AdjustedDocumentModel()
            {
                Id = e.Id,
                PersonalIncomeTaxId = e.PersonalIncomeTaxId,
                NoticeIssuedId = e.NoticeIssuedId,
                DocumentNumber = e.DocumentNumber,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Status = e.Status,
                Type = e.Type,
                DocumentNo = e.DocumentNo,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerID = e.CustomerID,
                AdjustedContent = e.AdjustedContent,
                AdjustedDate = e.AdjustedDate,
                AdjustedPITId = e.AdjustedPITId,
                AdjustedDocNumber = e.AdjustedDocNumber,
                AdjustedNoticeId = e.AdjustedNoticeId,
                AdjustedUrl = e.AdjustedUrl,
                BeforeAdjust = e.BeforeAdjust,
                AfterAdjust = e.AfterAdjust
            }).FirstOrDefault();
        }

        /// <summary>
        /// Lấy ra hóa đơn thay thế đã tồn tại trong db đảm bảo rằng chỉ tồn tại chỉ 1 hóa đơn thay thế cho 1 hóa đơn gốc
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="personalIncomeTaxId"></param>
        /// <param name="customerID"></param>
        /// <param name="notCanceled"></param>
        /// <returns></returns>
        public ReplacedDocumentModel GetReplacedPersonalIncomeTax(long Id = 0, long personalIncomeTaxId = 0, int? customerID = 0, bool notCanceled = false)
        {
            // Same filter pattern as the adjusted lookup. customerID is nullable and defaults to
            // 0, which matches only rows stored with customer 0.
            var query = tblReplacedPITDocumentDAL.GetAll().Where(e => e.CustomerID == customerID);

            if (Id > 0)
            {
                query = query.Where(e => e.Id == Id);
            }
            if (personalIncomeTaxId > 0)
            {
                // Matches a record where the id is either the replacing document or the replaced
                // one.
                query = query.Where(e => e.ReplacePITId == personalIncomeTaxId || e.PersonalIncomeTaxId == personalIncomeTaxId);
            }
            if (notCanceled)
            {
                query = query.Where(e => e.Status != (short)CGlobal.StatusProcessedInvoices.Deleted);
            }

            // Returns null when nothing matches; no ordering is applied before FirstOrDefault.
            return query.Select(e => new ReplacedDocumentModel()
            {
                Id = e.Id,
                PersonalIncomeTaxId = e.PersonalIncomeTaxId,
                NoticeIssuedId = e.NoticeIssuedId,
                CustomerID = e.CustomerID,
                DocumentNumber = e.DocumentNumber,
                Status = e.Status,
                Type = e.Type,
                DocumentNo = e.DocumentNo,
                ReplacePITId = e.ReplacePITId,
                ReplaceNoticeissuedId = e.ReplaceNoticeissuedId,
                ReplaceContent = e.ReplaceContent,
                ReplaceDocNumber = e.ReplaceDocNumber,
                ReplaceDate = e.ReplaceDate,
                ReplaceUrl = e.ReplaceUrl,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate
            }).FirstOrDefault();
        }

        /// <summary>
        /// Builds a new entity from the model. CreateDate is set to Now instead of being copied,
        /// and Id, CreateBy, Notes, Img2 and KTNhap are not copied from the model.
        /// </summary>
        public PersonalIncomeTax MappingPersonalIncomeTax(PersonalIncomeTaxModel pITModel)
        {
            return new PersonalIncomeTax
            {
                CustomerId = pITModel.CustomerId,
                NoticeissuedId = pITModel.NoticeissuedId,
                Pban = pITModel.Pban,// mẫu HĐ/số
                THDon = pITModel.THDon,
                MSCTu = pITModel.MSCTu,
                KHCTu = pITModel.KHCTu,
                SCTu = pITModel.SCTu,
                NLap = pITModel.NLap,
                Status = pITModel.Status,// Status
                StatusHD = pITModel.StatusHD,
                Email = pITModel.Email,                    // Email
                SentMailDate = pITModel.SentMailDate,         // SentMailDate
                GChu = pITModel.GChu,                         // GChu
                CusDocTemptCode = pITModel.CusDocTemptCode,
                CreateDate = Now, //Ngày tạo hóa đơn
                //3. Thông tin TCKHAU - Thông tin Tổ chức khấu trừ thuế
                //1. Tên Tổ chức khấu trừ thuế
                TCTen = pITModel.TCTen,
                //2. Địa chỉ
                TCDChi = pITModel.TCDChi,
                //3. MST của tổ chức khấu trừ thuế
                TCMST = pITModel.TCMST,
                //4. Số điện thoại
                TCSDThoai = pITModel.TCSDThoai,
                //4. Thông tin NNT - Thông tin người nộp thuế (Thông tin cá nhân)
                //1. Cá nhân người nộp thuế
                NNTTen = pITModel.NNTTen,
                //2. MST
                NNTMST = pITModel.NNTMST,
                //3. Quốc tịch
                NNTQTich = pITModel.NNTQTich,
                //4. Cá nhân cư trú: 1: có; 0: Không
                NNTCNCTru = pITModel.NNTCNCTru,
                //6. Số CMT/
                NNTCMND = pITModel.NNTCMND,
                //7. Ngcấp CMT
                NNTNgCCMND = pITModel.NNTNgCCMND,
                //8. Noi Cap CMT
                NNTNCCMND = pITModel.NNTNCCMND,
                //9. Địa chỉ
                NNTDChi = pITModel.NNTDChi,
                //10. Địa chỉ
                NNTDCTDTu = pITModel.NNTDCTDTu,   //Địa chỉ điện tử
                NNTSDThoai = pITModel.NNTSDThoai,
                //5. Thông tin chứng từ khấu trừ thuế TNCN
                //2. Khoản thu nhập
                TKTNhap = pITModel.TKTNhap,

                //3. Thời gian trả thu nhập (Tháng/năm)
                Thangs = pITModel.Thangs,
                //4. Năm
                Nam = pITModel.Nam,
                //5. Số tiền bảo hiểm bắt buộc nộp (nếu có)
                BHiemBatBuoc = pITModel.BHiemBatBuoc,
                //6. Tổng thu nhập chịu thuế
                TTNCThue = pITModel.TTNCThue,
                //7. Tổng thu nhập tính thuế
                TTNTThue = pITModel.TTNTThue,
                //8. TNCN đã khấu trừ
                SThue = pITModel.SThue,
                //9. Thu nhập còn được nhận
                STNCDNhan = pITModel.STNCDNhan,
                AdjustedDate = pITModel.AdjustedDate,
                ChangedDate = pITModel.ChangedDate,
                IsAdjusted = pITModel.IsAdjusted,
                IsChange = pITModel.IsChange,
                PITAdjustedId = pITModel.PITAdjustedId,
                PITChangeId = pITModel.PITChangeId,
            };
        }

        /// <summary>
        /// An adjusted record takes precedence: the replaced record is used only when the adjusted
        /// model is null or has Id 0 or less. Returns null when neither has a positive Id.
        /// </summary>
        public ProcessedDocumentModel MappingProcessedDocumentModel(AdjustedDocumentModel model, ReplacedDocumentModel replaceModel)
        {
            if (model != null && model.Id > 0)
            {
                // Adjusted* fields map onto the shared Processed* fields. BeforeAdjust and
                // AfterAdjust are filled only in this branch.
                return new ProcessedDocumentModel()
                {
                    Id = model.Id,
                    CustomerID = model.CustomerID,
                    Status = model.Status,
                    Type = model.Type,
                    DocumentNo = model.DocumentNo,
                    DocumentNumber = model.DocumentNumber,
                    PersonalIncomeTaxId = model.PersonalIncomeTaxId,
                    NoticeIssuedId = model.NoticeIssuedId,
                    CreateBy = model.CreateBy,
                    CreateDate = model.CreateDate,
                    ModifiedBy = model.ModifiedBy,
                    ModifiedDate = model.ModifiedDate,
                    NLap = model.NLap,
                    TemptCode = model.TemptCode,
                    Symbol = model.Symbol,
                    BeforeAdjust = model.BeforeAdjust,
                    AfterAdjust = model.AfterAdjust,
                    ProcessedPITId = model.AdjustedPITId,
                    ProcessedNoticeId = model.AdjustedNoticeId,
                    ProcessedUrl = model.AdjustedUrl,
                    ProcessedContent = model.AdjustedContent,
                    ProcessedDate = model.AdjustedDate,
                    ProcessedDocNumber = model.AdjustedDocNumber,
                    ProcessedTemptCode = model.AdjustedTemptCode,
                    ProcessedSymbol = model.AdjustedSymbol
                };
            }

            if (replaceModel != null && replaceModel.Id > 0)
            {
                // Replace* fields map onto the same Processed* fields, and BeforeAdjust and
                // AfterAdjust stay unset.
                return new ProcessedDocumentModel()
                {
                    Id = replaceModel.Id,
                    CustomerID = replaceModel.CustomerID,
                    Status = replaceModel.Status,
                    Type = replaceModel.Type,
                    DocumentNo = replaceModel.DocumentNo,
                    DocumentNumber = replaceModel.DocumentNumber,
                    PersonalIncomeTaxId = replaceModel.PersonalIncomeTaxId,
                    NoticeIssuedId = replaceModel.NoticeIssuedId,
                    CreateBy = replaceModel.CreateBy,
                    CreateDate = replaceModel.CreateDate,
                    ModifiedBy = replaceModel.ModifiedBy,
                    ModifiedDate = replaceModel.ModifiedDate,
                    NLap = replaceModel.NLap,
                    TemptCode = replaceModel.TemptCode,
                    Symbol = replaceModel.Symbol,
                    ProcessedPITId = replaceModel.ReplacePITId,
                    ProcessedNoticeId = replaceModel.ReplaceNoticeissuedId,
                    ProcessedUrl = replaceModel.ReplaceUrl,
                    ProcessedContent = replaceModel.ReplaceContent,
                    ProcessedDate = replaceModel.ReplaceDate,
                    ProcessedDocNumber = replaceModel.ReplaceDocNumber,
                    ProcessedTemptCode = replaceModel.ReplaceTemptCode,
                    ProcessedSymbol = replaceModel.ReplaceSymbol
                };
            }
            return null;
        }

        /// <summary>
        /// Throws BusinessException at the first rule that fails and returns nothing on success.
        /// With checkNotice false, only the customer and the template or symbol are checked.
        /// </summary>
        public void ValidatePITDocument(PersonalIncomeTaxModel pITModel, int companyId, bool checkNotice = true)
        {
            // The customer must exist by companyId before any document rule is checked.
            var customer = customerDAL.GetAll().FirstOrDefault(e => e.Id == companyId);
            if (customer == null)
            {
                throw new BusinessException("Không tìm thấy tài khoản này");
            }
            // Template and symbol are checked only when both MSCTu and KHCTu are non-empty; if
            // either is empty, this block is skipped entirely.
            if (!string.IsNullOrEmpty(pITModel.MSCTu) && !string.IsNullOrEmpty(pITModel.KHCTu))
            {
                // Any template of this customer with the same code and symbol counts, whatever its
                // status.
                var pITTemptList = personalIncomeTaxTemptDAL.GetAll().Where(e => e.CustomerID == companyId
                    && e.TemptCode == pITModel.MSCTu
                    && e.Symbol == pITModel.KHCTu)
                    .ToList();
                if (pITTemptList.Count == 0)
                {
                    throw new BusinessException("Mẫu số không tồn tại");
                }

                var sampleIds = pITTemptList.Select(e => e.Id).ToList();
                // The symbol must also appear on an Issued notice that belongs to one of those
                // templates, otherwise the symbol is reported missing.
                var checkNoticeIssuedSymbol = personIncomeTaxNoticeIssuedDAL.GetAll()
                    .FirstOrDefault(e => e.Symbol == pITModel.KHCTu && sampleIds.Contains(e.PersonalIncomeTaxTemptId) && e.Status == (Int32)CGlobal.statusPersonIncomeTaxNoticeIssued.Issued);
                if (checkNoticeIssuedSymbol == null)
                {
                    throw new BusinessException("Ký hiệu không tồn tại");
                }
            }

            if (checkNotice)
            {
                // The notice must match the model's NoticeissuedId, belong to companyId and have
                // Issued status.
                var noticeIssued = personIncomeTaxNoticeIssuedDAL.GetAll()
                        .FirstOrDefault(e => e.Id == pITModel.NoticeissuedId
                        && e.CustomerId == companyId
                        && e.Status == (Int32)CGlobal.statusPersonIncomeTaxNoticeIssued.Issued);

                if (noticeIssued == null)
                {
                    throw new BusinessException("Không tồn tại thông báo phát hành");
                }

                // A notice whose numbers are used up is rejected: with ToNumber 100, a
                // CurrentNumber of 100 throws, while 99 passes.
                if (noticeIssued.CurrentNumber == noticeIssued.ToNumber || noticeIssued.Status == (Int32)CGlobal.statusPersonIncomeTaxNoticeIssued.Deleted)
                {
                    throw new BusinessException("Số chứng từ đã hết");
                }
            }
        }


        #endregion
    }
}
