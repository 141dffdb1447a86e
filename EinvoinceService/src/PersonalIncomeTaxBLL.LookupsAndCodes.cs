/*
 * Business logic for a customer's personal income tax withholding certificates. It checks whether
 * a registered number range still has numbers left, fetches certificates by id list, lookup code
 * or template/symbol/number, cancels them, records employer signatures in bulk, and updates the
 * lookup code or email. Most methods query through a DAL's GetAll filtered by customer id, change
 * the loaded entity, pass it to Update and commit with SaveChanges. Status numbers are shared
 * between methods: status 2 or above is treated as signed, 5 is written on cancellation and on a
 * used-up notice, and 8 or 9 is written on the earlier record an adjusting or replacing
 * certificate points to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using AutoMapper;

using System.Data.Entity;
using System.Transactions;
using System.Security.Cryptography;
using Einvoince.Service;
using System.Net.Security;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using Library;

namespace Einvoince.Service
{
    public partial class PersonalIncomeTaxBLL : BLLBase
    {
        /// <summary>
        /// Description: Lấy số lượng đang ký
        /// </summary>
        public int CountVoucherBySymbol(string symbol = "", int CustomerId = 0, string temptCode = "")
        {
            // Only notices at Status 2 that match the template code, symbol and customer count.
            // The result is a three-way code: 1 when no notice matches, 0 when numbers remain, and
            // 2 when the highest used number has reached the highest ToNumber.
            var listNoticeissued = personIncomeTaxNoticeIssuedDAL.GetAll().Where(e => e.PersonalIncomeTaxTempt.TemptCode == temptCode && e.Status == 2 && e.Symbol == symbol && e.CustomerId == CustomerId).ToList();
            if (listNoticeissued.Count == 0) return 1;
            List<int> Ids = listNoticeissued.Select(e => e.Id).ToList();
            // This takes the highest SCTu among the notices' certificates that are at status 2 or
            // above and have a DateStatusDK. Max over a nullable int gives null when no row
            // matches, and null is turned into 0 below.
            var CurrentNumber = personalIncomeDAL.GetAll().Where(e => Ids.Contains(e.NoticeissuedId ?? 0) && e.CustomerId == CustomerId && e.Status >= 2 && e.DateStatusDK != null).Select(mx => mx.SCTu).Max();
            int? ToNumber = listNoticeissued.Select(mx => mx.ToNumber).Max();
            CurrentNumber = CurrentNumber ?? 0;
            ToNumber = ToNumber ?? 0;
            // For example, if the highest used number is 40 and the highest ToNumber is 50, the
            // result is 0; if the highest used number is 50, the result is 2. Both maxima are
            // taken across all matching notices together, not per notice.
            if (CurrentNumber < ToNumber)
            {
                return 0;
            }
            return 2;
        }
        public List<PersonalIncomeTaxModel> GetListPersonIncomeTaxByIds(int customerId, List<long> Ids, int branchId = 0)
        {
            var invoices = GetAllByCustomerId(customerId);
            // Ids that do not belong to the customer are dropped without error, so the list can be
            // shorter than Ids. A branchId of 0 or below applies no branch filter.
            invoices = invoices.Where(x => Ids.Contains(x.Id));
            if (branchId > 0)
            {
                invoices = invoices.Where(x => x.BranchId == branchId);
            }
            return invoices.ToList();
        }
        /// <summary>
        /// Description: Hủy chứng từ
        /// </summary>
        public string CancelPersonalIncomeTax(long id, int customerId, string cancelledReason, int userId = 0)
        {
            // The lookup is scoped to the customer, so an id owned by another customer gets the
            // same "does not exist" error.
            var obj = personalIncomeDAL.GetAll().Where(x => x.Id == id && x.CustomerId == customerId).FirstOrDefault();
            if (obj == null)
            {
                throw new BusinessException("Không tồn tại số chứng từ " + id);
            }
            // Only records below status 2 are rejected. A record already at status 5 passes this
            // check and gets a new cancellation date, reason and user.
            if (obj.Status < 2)
            {
                throw new BusinessException("Chỉ được hủy chứng từ đã ký");
            }
            obj.CancelledDate = Now;
            obj.CancelledReason = cancelledReason;
            obj.CancelledBy = userId;
            obj.Status = 5;/// CHỨNG TỪ ĐÃ BỊ HỦY

            personalIncomeDAL.Update(obj);
            SaveChanges();
            // Success returns an empty string; every failure leaves as a BusinessException.
            return "";
        }

        /// <summary>
        /// Description: Người lao động ký đồng thời 2 số chứng từ thì tiến hành lưu
        /// </summary>
        public void EmployerSignedMultiPersonalIncomeTax(List<PersonalIncomeTaxModel> models, int customerId, out int succesed)
        {
            // This counts the models skipped as duplicates, and the success count is derived from
            // it at the end.
            int count = 0;
            foreach (var model in models)
            {
                var obj = personalIncomeDAL.GetAll().Where(x => x.CustomerId == customerId && x.Id == model.Id).FirstOrDefault();
                // The model's Id must exist for this customer, because obj.CustomerId is read here
                // before any check.
                var noticeIssued = personIncomeTaxNoticeIssuedDAL.GetAll().Where(e => e.Id == model.NoticeissuedId && e.CustomerId == obj.CustomerId).FirstOrDefault();
                // Another certificate already stored with the same employer tax code, template,
                // symbol and number makes this one skipped and counted as a duplicate instead of being saved twice.
                if (personalIncomeDAL.GetAll().Where(x => x.CustomerId == customerId && x.Id != model.Id && x.TCMST == model.TCMST && x.MSCTu == model.MSCTu && x.KHCTu == model.KHCTu && x.SCTu == model.SCTu).Count() > 0)
                {
                    count++;
                    continue;
                }
                else
                {
                    // A number beyond the notice's ToNumber, or a notice already at status 5,
                    // throws and ends the whole batch. The single SaveChanges after the loop is
                    // then never reached.
                    if (noticeIssued.ToNumber < model.SCTu || noticeIssued.Status == 5)
                    {
                        throw new BusinessException("Số chứng từ đã hết");
                    }
                    // Signing the last number closes the notice. With ToNumber 100 and SCTu 100
                    // the notice goes to status 5, so any later signing against it fails the check
                    // above.
                    if (noticeIssued.ToNumber == model.SCTu) noticeIssued.Status = 5;
                    obj.Status = model.Status;
                    obj.StatusHD = model.StatusHD;
                    obj.SCTu = model.SCTu;
                    obj.NLap = model.DateOfSign;
                    obj.DateStatusDK = model.DateOfSign;
                    obj.SignedXML = model.SignXmlFile;
                    if (!string.IsNullOrEmpty(model.IvoiceUrl)) obj.IvoiceUrl = model.IvoiceUrl;
                    if (!string.IsNullOrEmpty(model.DocumentCode)) obj.DocumentCode = model.DocumentCode;
                    /// update số lượng
                    noticeIssued.CurrentNumber = model.SCTu ?? 0;
                    personIncomeTaxNoticeIssuedDAL.Update(noticeIssued);
                    personalIncomeDAL.Update(obj);
                    ///message
                    var objMessage = personalIncomeTaxMessageDAL.GetById(model.Id);
                    bool isAdd = false;
                    if (objMessage == null)
                    {
                        objMessage = new PersonalIncomeTaxMessage();
                        isAdd = true;
                    }
                    // A newly created message starts with Id 0, so it takes the certificate's Id.
                    if (objMessage.Id <= 0) objMessage.Id = model.Id;
                    objMessage.StatusHD = 1;
                    objMessage.DateStatusHD = model.DateOfSign;
                    objMessage.XML = model.SignXmlFile;
                    if (isAdd)
                        personalIncomeTaxMessageDAL.Add(objMessage);
                    else
                        personalIncomeTaxMessageDAL.Update(objMessage);
                }
            }
            SaveChanges();
            // For example, 5 models with 2 duplicates give 3.
            succesed = models.Count - count;
        }
        /// <summary>
        /// This changes the model's own Status and dates. IsAdjusted at 2 or more with IsChange at
        /// 0 gives status 3, and the reverse gives status 6; any other mix leaves the status as it
        /// was. It then loads the record named by PITAdjustedId, or by PITChangeId only when
        /// PITAdjustedId is not positive, marks it 8 or 9 and returns it still unsaved. It returns
        /// null when there is no positive id or no matching record.
        /// </summary>
        private PersonalIncomeTax GetOriginalPITDocument(PersonalIncomeTaxModel obj, int userId)
        {
            int isAdjusted = 0;
            int isChange = 0;
            isAdjusted = obj.IsAdjusted ?? 0;
            isChange = obj.IsChange ?? 0;
            if(isAdjusted >=2 && isChange == 0)
            {
                obj.Status = 3;
                obj.AdjustedDate = obj.DateOfSign;
            }else if(isAdjusted == 0 && isChange >= 2)
            {
                obj.Status = 6;
                obj.ChangedDate = obj.DateOfSign;
            }
            long PITAdjustedId = obj.PITAdjustedId ?? 0;
            long PITChangeId = obj.PITChangeId ?? 0;
            if (PITAdjustedId > 0)
            {
                var PITOld = personalIncomeDAL.GetAll().Where(pit => pit.CustomerId == obj.CustomerId && pit.Id == PITAdjustedId).FirstOrDefault();
                if(PITOld != null)
                {
                    PITOld.Status = 8;
                    PITOld.AdjustedDate = obj.DateOfSign;
                    PITOld.ModifiedBy = userId;
                    return PITOld;
                }
            }else if (PITChangeId > 0)
            {
                var PITOld = personalIncomeDAL.GetAll().Where(pit => pit.CustomerId == obj.CustomerId && pit.Id == obj.PITChangeId).FirstOrDefault();
                if(PITOld != null)
                {
                    PITOld.Status = 9;
                    PITOld.ChangedDate = obj.DateOfSign;
                    PITOld.ModifiedBy = userId;
                    return PITOld;
                }
            }
            return null;
        }
        
        /// <summary>
        /// The code is a date-based random prefix, then "CTCN", then the sequence value padded to
        /// six digits, then two random characters. For example, sequence 42 becomes "CTCN000042"; a
        /// value longer than six digits is kept whole.
        /// </summary>
        public string GetDocumentCode()
        {
            string current = GenerateRandomCode.RandomCodeByDate();
            // The number comes from the database sequence DocumentCode, so each call uses up a
            // fresh value no matter which caller makes it.
            var sql = "select next value for DocumentCode";
            string codeNumber = DatabaseFactory.Get().Database.SqlQuery<long>(sql).FirstOrDefault().ToString();
            for (int i = codeNumber.Length; i < 6; i++)
            {
                codeNumber = "0" + codeNumber;
            }
            codeNumber = "CTCN" + codeNumber;
            return current + codeNumber + GenerateRandomCode.RandomCode(2);
        }
        public PersonalIncomeTaxModel GetPersonIncomeTaxByDocumentCode(string documentCode = "")
        {
            // The search uses the lookup code alone, with no customer filter, and returns the
            // first match or null. The projection maps DateStatusDK to DateOfSign and SignedXML to
            // SignXmlFile. It includes Img2 but leaves out GuideId, GuideCode and the explanation
            // fields.
            return personalIncomeDAL.GetAll().Where(e => e.DocumentCode == documentCode).Select(o => new PersonalIncomeTaxModel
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
                UrlPITDelete = o.UrlPITDelete,
                Img2 = o.Img2
            }).FirstOrDefault();
        }
        public PersonalIncomeTaxModel GetPersonIncomeTaxByDocNumber(string temptCode, string symbol, string documentNumber, string taxCode = "")
        {
            var docNumber = 0;
            // A documentNumber that does not parse leaves docNumber at 0, so the query then
            // searches for certificate number 0.
            int.TryParse(documentNumber, out docNumber);
            // The match uses template, symbol, number and employer tax code across all customers.
            // Unlike the lookup-code search, this projection includes GuideId, GuideCode,
            // ExplanationDate, ContentPITExplanation and IsSS, but not Img2.
            return personalIncomeDAL.GetAll().Where(e => e.MSCTu == temptCode && e.KHCTu == symbol && e.SCTu == docNumber && e.TCMST == taxCode).Select(o => new PersonalIncomeTaxModel
            {
                Id = o.Id,
                NoticeissuedId = o.NoticeissuedId,
                Status = o.Status,
                StatusHD = o.StatusHD,
                CustomerId = o.CustomerId,
                BranchId = o.BranchId,
                GuideId = o.GuideId,
                GuideCode = o.GuideCode,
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
                UrlPITDelete = o.UrlPITDelete,
                ExplanationDate = o.ExplanationDate,
                ContentPITExplanation = o.ContentPITExplanation,
                IsSS = o.IsSS
            }).FirstOrDefault();
        }

        public void UpdateDocumentCode(long Id = 0, int CustomerId = 0, int UserId = 0, string DocumentCode = "")
        {
            // The record is loaded before the empty-code check and must exist for this customer,
            // because its fields are set without a null check.
            var pit = personalIncomeDAL.GetAll().Where(e => e.CustomerId == CustomerId).Where(f => f.Id == Id).FirstOrDefault();
            if (string.IsNullOrEmpty(DocumentCode))
            {
                throw new BusinessException("Mã tra cứu bị trống");
            }
            pit.UpdateDate = Now;
            pit.ModifiedBy = UserId;
            pit.DocumentCode = DocumentCode;
            personalIncomeDAL.Update(pit);
            SaveChanges();
        }

        public void UpdateSentEmail(long Id = 0, int CustomerId = 0, int UserId = 0, string Email = "")
        {
            var pit = personalIncomeDAL.GetAll().Where(e => e.CustomerId == CustomerId).Where(f => f.Id == Id).FirstOrDefault();
            if (string.IsNullOrEmpty(Email))
            {
                throw new BusinessException("Email bị trống");
            }
            pit.UpdateDate = Now;
            // A UserId of 0 keeps the previous ModifiedBy, whereas UpdateDocumentCode always
            // overwrites it.
            if (UserId > 0) pit.ModifiedBy = UserId;
            // The address is stored trimmed, and SentMailDate records when this update ran.
            pit.Email = Email.Trim();
            pit.SentMailDate = Now;
            personalIncomeDAL.Update(pit);
            SaveChanges();
        }

        /// <summary>
        /// Description: Tính loại hình chứng từ: 1. TNCN không phát sinh, 2. TNCN phát sinh
        /// </summary>
        public int GetDocumentTypeByCode(string cusDocumentCode)
        {
            // An unknown template code returns 0; otherwise the template's DocumentType is
            // returned.
            var temptItem = tblCusDocumentTemptDAL.GetAll().Where(e => e.Code == cusDocumentCode).FirstOrDefault();
            if (temptItem == null) return 0;
            return temptItem.DocumentType;
        }
    }
}
