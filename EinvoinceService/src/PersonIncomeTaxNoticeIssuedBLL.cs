/*
 * Business logic for personal income tax notices: it creates, edits, approves, rejects,
 * soft-deletes and extends notice rows, and reads them back as PersonIncomeTaxNoticeIssuedModel.
 * Each notice ties a number range (FromNumber to ToNumber, with CurrentNumber) to a template, a
 * symbol and a customer. Insert and update refuse a range that overlaps another notice of the same
 * template, symbol and customer whose status is not 3 or 6. Approval also activates the notice's
 * template, and deletion may change the linked contract's status; in both cases the two rows are
 * saved together. The read methods return lists or deferred queries, filtered by customer, status
 * and optional ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using AutoMapper;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.Service
{
    /// <summary>
    /// Each public method loads rows through the DAL fields and changes the tracked entities.
    /// SaveChanges is called only at the end of its success path, so a method that throws or
    /// returns early never reaches it.
    /// </summary>
    public class PersonIncomeTaxNoticeIssuedBLL : BLLBase
    {
        private IPersonIncomeTaxNoticeIssuedDAL personIncomeTaxNoticeIssuedDAL;
        private ItblEContractDAL eContractDAL;
        private IDeclarationPersonalIncomeTaxDAL declarationPersonalIncomeTaxDAL;
        private IPersonalIncomeTaxTemptDAL personalIncomeTaxTemptDAL;
        private ItblContractDAL contractDAL;
        private ItblCustomerDAL customerDAL;

        public PersonIncomeTaxNoticeIssuedBLL()
        {
            // Every DAL receives the same DatabaseFactory inherited from BLLBase. Methods that
            // change a notice together with its template or contract then call SaveChanges once,
            // after both updates.
            this.personIncomeTaxNoticeIssuedDAL = new PersonIncomeTaxNoticeIssuedDAL(DatabaseFactory);
            this.eContractDAL = new tblEContractDAL(DatabaseFactory);
            this.declarationPersonalIncomeTaxDAL = new DeclarationPersonalIncomeTaxDAL(DatabaseFactory);
            this.personalIncomeTaxTemptDAL = new PersonalIncomeTaxTemptDAL(DatabaseFactory);
            this.contractDAL = new tblContractDAL(DatabaseFactory);
            this.customerDAL = new tblCustomerDAL(DatabaseFactory);
        }

        #region methods
        /// <summary>
        /// Creates a notice and returns its new Id. Returns 0 when the model already has an Id, and
        /// -1 when the requested range overlaps the range of another notice.
        /// </summary>
        public int InsertPersonIncomeTaxNoticeIssued(PersonIncomeTaxNoticeIssuedModel model)
        {
            // An Id above 0 means the model was already stored, so 0 is returned before any lookup
            // is made.
            if (model != null && model.Id > 0)
            {
                return 0;
            }

            int PersonalIncomeTaxTemptId = 0;
            string serialNo = "";
            int customerId = 0;

            // The template row supplies the symbol and customer id used to find sibling notices.
            // Those lookup keys come from the template, while the saved row takes CustomerId and
            // Symbol from the model.
            PersonalIncomeTaxTempt personalIncomeTaxTempt = personalIncomeTaxTemptDAL.GetById(model.PersonalIncomeTaxTemptId);
            PersonalIncomeTaxTemptId = model.PersonalIncomeTaxTemptId;
            serialNo = personalIncomeTaxTempt.Symbol;

            int fromNumber = 0;
            int toNumber = 0;

            IQueryable<PersonIncomeTaxNoticeIssued> query = null;

            customerId = personalIncomeTaxTempt.CustomerID ?? 0;
            // Siblings are notices on the same template, symbol and customer. Rows in status 3,
            // the value DeletePersonIncomeTaxNoticeIssued writes, are excluded, so a soft-deleted
            // notice frees its range.
            query = from personIncomeTax in personIncomeTaxNoticeIssuedDAL.GetAll()
                    where personIncomeTax.PersonalIncomeTaxTemptId == PersonalIncomeTaxTemptId
                    && personIncomeTax.Symbol == serialNo
                    && personIncomeTax.CustomerId == customerId && personIncomeTax.Status != 3
                    select personIncomeTax;
            // The count includes status 6 rows, but those rows are filtered out before the overlap
            // check below, so status 6 rows alone never block a range.
            if (query.Count() > 0)
            {
                query = query.Where(e => e.Status != 6);
                // The check compares against each notice's own range. With notices 1-50 and
                // 101-150, a new 60-90 passes because nothing covers 51-100. A new 140-200 is
                // rejected with -1, because it partly overlaps.
                fromNumber = model.FromNumber;
                toNumber = model.ToNumber;

                // Any overlap with an existing notice's range is rejected.
                if (query.Any(mn => mn.FromNumber <= toNumber && fromNumber <= mn.ToNumber))
                {
                    return -1;
                }
            }

            // The new row copies the model's fields, but CreateDate comes from the inherited Now
            // rather than from the model.
            PersonIncomeTaxNoticeIssued att = new PersonIncomeTaxNoticeIssued();
            att.CreateBy = model.CreateBy;
            att.CreateDate = Now;
            att.CurrentNumber = model.CurrentNumber;
            att.CustomerId = model.CustomerId;
            att.DeclarationPersonalIncomeTaxId = model.DeclarationPersonalIncomeTaxId;
            att.FromNumber = model.FromNumber;
            att.NoticeissuedDate = model.NoticeissuedDate;
            att.Number = model.Number;
            att.PersonalIncomeTaxTemptId = model.PersonalIncomeTaxTemptId;
            att.Status = model.Status;
            att.Symbol = model.Symbol;
            att.ToNumber = model.ToNumber;
            att.ContractNumberId = model.ContractNumberId;
            this.personIncomeTaxNoticeIssuedDAL.Add(att);
            this.SaveChanges();
            // The generated Id is written back into the caller's model as well as returned, so the
            // caller can read it from either.
            model.Id = att.Id;
            return att.Id;
        }

        /// <summary>
        /// Updates a notice that is neither approved nor exhausted; both cases throw. Returns -1 on
        /// a range conflict, with the same overlap rule as insert.
        /// </summary>
        public int UpdatePersonIncomeTaxNoticeIssued(PersonIncomeTaxNoticeIssuedModel model)
        {
            // Unlike insert, a missing row throws instead of returning a code. A notice whose
            // status equals NoticeIssuedStatus.Activity or UsageExhausted cannot be edited here.
            PersonIncomeTaxNoticeIssued att = this.personIncomeTaxNoticeIssuedDAL.GetById(model.Id);
            if (att == null)
            {
                throw new BusinessException("Thông báo phát hành không tồn tại");
            }
            if (att.Status == (int)NoticeIssuedStatus.Activity)
            {
                throw new BusinessException("Thông báo phát hành đã duyệt");
            }

            if (att.Status == (int)NoticeIssuedStatus.UsageExhausted)
            {
                throw new BusinessException("Số chứng từ đã hết");
            }

            int PersonalIncomeTaxTemptId = 0;
            string serialNo = "";
            int customerId = 0;

            PersonalIncomeTaxTempt personalIncomeTaxTempt = personalIncomeTaxTemptDAL.GetById(model.PersonalIncomeTaxTemptId);
            PersonalIncomeTaxTemptId = model.PersonalIncomeTaxTemptId;
            serialNo = personalIncomeTaxTempt.Symbol;

            int fromNumber = 0;
            int toNumber = 0;

            customerId = personalIncomeTaxTempt.CustomerID ?? 0;
            IQueryable<PersonIncomeTaxNoticeIssued> query = null;
            // Excluding the notice itself through Id != model.Id keeps its own stored range from
            // conflicting with its new one. Statuses 3 and 6 are filtered inside this query,
            // instead of in a second step as insert does.
            query = from personIncomeTax in personIncomeTaxNoticeIssuedDAL.GetAll()
                    where personIncomeTax.Id != model.Id && personIncomeTax.Status != 3 && personIncomeTax.Status != 6
                    && personIncomeTax.PersonalIncomeTaxTemptId == PersonalIncomeTaxTemptId
                    && personIncomeTax.Symbol == serialNo && personIncomeTax.CustomerId == customerId
                    select personIncomeTax;
            if (query.Count() > 0)
            {
                fromNumber = model.FromNumber;
                toNumber = model.ToNumber;
                if (query.Any(mn => mn.FromNumber <= toNumber && fromNumber <= mn.ToNumber))
                {
                    return -1;
                }
            }
            att.ModifiedBy = model.ModifiedBy;
            att.ModifiedDate = Now;
            // The comparison uses the stored ToNumber, because ToNumber is only overwritten
            // further down. With a stored ToNumber of 100 and CurrentNumber of 40, a model
            // CurrentNumber of 120 keeps 40, while 80 is written.
            att.CurrentNumber = model.CurrentNumber > att.ToNumber ? att.CurrentNumber : model.CurrentNumber;
            att.DeclarationPersonalIncomeTaxId = model.DeclarationPersonalIncomeTaxId;
            att.FromNumber = model.FromNumber;
            att.NoticeissuedDate = model.NoticeissuedDate;
            att.Number = model.Number;
            att.PersonalIncomeTaxTemptId = model.PersonalIncomeTaxTemptId;
            att.Status = model.Status;
            att.Symbol = model.Symbol;
            att.ToNumber = model.ToNumber;
            att.ContractNumberId = model.ContractNumberId;
            this.personIncomeTaxNoticeIssuedDAL.Update(att);
            this.SaveChanges();
            return att.Id;
        }

        /// <summary>
        /// Soft-deletes a notice by setting status 3 and returns its id, or returns 0 when no row
        /// has that id. When it was the last counted notice of its contract, a contract with
        /// ContractType 2 is also set to status 2, in the same save.
        /// </summary>
        public int DeletePersonIncomeTaxNoticeIssued(int modelId, int UserId = 0)
        {
            PersonIncomeTaxNoticeIssued personIncome = this.personIncomeTaxNoticeIssuedDAL.GetById(modelId);
            if (personIncome == null)
            {
                return 0;
            }

            tblContract contractEnity = (from e in contractDAL.GetAll()
                                       where e.ContractType == 2
                                       && e.Id == personIncome.ContractNumberId
                                       select e).FirstOrDefault();
                
            // Other notices on the same contract are counted unless they already have status 3,
            // and any such notice leaves the contract untouched. Example: a contract has notices 7
            // and 8, and 8 is already status 3. Deleting 7 gives a count of 0, so the contract is
            // updated.
            int queryCount = (from e in personIncomeTaxNoticeIssuedDAL.GetAll()
                                where e.Id != modelId && e.ContractNumberId == personIncome.ContractNumberId && e.Status != 3
                                select e).Count();

            if (queryCount == 0 && contractEnity != null)
            {
                contractEnity.Status = 2;
                contractEnity.ModifiedDate = Now;
                contractEnity.ModifiedBy = UserId;
                contractDAL.Update(contractEnity);
            }
            // The notice is only flagged, not removed, which is why the insert and update range
            // checks filter status 3 out.
            personIncome.Status = 3;
            personIncome.ModifiedBy = UserId;
            personIncome.ModifiedDate = Now;
            this.personIncomeTaxNoticeIssuedDAL.Update(personIncome);
            this.SaveChanges();
            return modelId;
        }

        /// <summary>
        /// Only users whose UserType is 1 can approve. Approval moves the notice to Activity, sets
        /// its template to Activity and saves both together. It returns the notice id, or 0 when
        /// the user, notice, template or customer check fails.
        /// </summary>
        public int ApproveNotice(int id, int userId)
        {
            UserBLL userBLL = new UserBLL("");
            UserModel user = userBLL.GetUserById(userId);
            if (user == null)
            {
                return 0;
            }
            if (user.UserType != 1)
            {
                return 0;
            }
            PersonIncomeTaxNoticeIssued att = this.personIncomeTaxNoticeIssuedDAL.GetById(id);
            if (att == null)
            {
                return 0;
            }

            if (att.Status == (int)NoticeIssuedStatus.Delete)
            {
                throw new BusinessException("Thông báo phát hành đã bị xóa");
            }
            if (att.Status == (int)NoticeIssuedStatus.Activity)
            {
                throw new BusinessException("Thông báo phát hành đã được duyệt rồi");
            }
            // The status is set on the tracked entity before the template checks, but SaveChanges
            // is reached only when those checks pass.
            att.Status = (int)NoticeIssuedStatus.Activity;
            att.ModifiedDate = Now;
            att.ModifiedBy = userId;

            PersonalIncomeTaxTempt personalIncomeTaxTempt = this.personalIncomeTaxTemptDAL.GetById(att.PersonalIncomeTaxTemptId);
            if (personalIncomeTaxTempt == null)
            {
                return 0;
            }
            // The template must belong to the same customer as the notice; a mismatch returns 0
            // instead of throwing.
            if (personalIncomeTaxTempt.CustomerID != att.CustomerId)
            {
                return 0;
            }
            if (personalIncomeTaxTempt.Status == (int)PersonalIncomeTaxTemptStatus.Delete)
            {
                throw new BusinessException("Mẫu chứng từ đã ở trạng thái xóa");
            }
            personalIncomeTaxTempt.Status = (int)PersonalIncomeTaxTemptStatus.Activity;
            personalIncomeTaxTempt.ModifiedBy = userId;
            personalIncomeTaxTempt.ModifiedDate = Now;
            this.personalIncomeTaxTemptDAL.Update(personalIncomeTaxTempt);
            this.personIncomeTaxNoticeIssuedDAL.Update(att);
            this.SaveChanges();
            return att.Id;
        }

        /// <summary>
        /// Only a notice currently in status 1 is accepted; it receives whatever status the caller
        /// passes. The reason is stored trimmed, and an empty or null reason keeps the previous
        /// CancelReasons value.
        /// </summary>
        public void DisApproveNotice(int Id, int status, int customerId = 0, string reasons = "", int userId = 0)
        {
            var query = from c in this.personIncomeTaxNoticeIssuedDAL.GetAll()
                        where c.Id == Id
                        select c;
            var att = query.FirstOrDefault();

            if (att == null)
            {
                throw new BusinessException("Thông báo phát hành không tồn tại");
            }
            if (att.Status != 1)
            {
                throw new BusinessException("Thông báo phát hành không ở trạng thái chưa duyệt");
            }
            if (!string.IsNullOrEmpty(reasons))
            {
                att.CancelReasons = reasons.Trim();
            }
            att.Status = status;
            att.ModifiedDate = Now;
            att.ModifiedBy = userId;
            this.personIncomeTaxNoticeIssuedDAL.Update(att);
            this.SaveChanges();
        }

        /// <summary>
        /// Writes the given status with no check on the current state and returns the id that was
        /// passed in.
        /// </summary>
        public int UpdateStatusNotice(int Id, int UserId, int Status)
        {
            var query = (from nt in this.personIncomeTaxNoticeIssuedDAL.GetAll()
                         where nt.Id == Id
                         select nt);
            var notice = query.FirstOrDefault();
            notice.Status = Status;
            notice.ModifiedDate = Now;
            notice.ModifiedBy = UserId;
            this.personIncomeTaxNoticeIssuedDAL.Update(notice);
            this.SaveChanges();
            return Id;
        }
        /// <summary>
        /// Unlike UpdateQuantity, the current number is written even when it is 0, so calling with
        /// the default resets it to 0.
        /// </summary>
        public int UpdateNumberNotice(int Id, int UserId, int currentNumber = 0)
        {
            var query = (from nt in this.personIncomeTaxNoticeIssuedDAL.GetAll()
                         where nt.Id == Id
                         select nt);
            var notice = query.FirstOrDefault();
            if (notice == null)
            {
                throw new BusinessException("Thông báo phát hành không tồn tại");
            }
            notice.CurrentNumber = currentNumber;
            notice.ModifiedDate = Now;
            notice.ModifiedBy = UserId;
            this.personIncomeTaxNoticeIssuedDAL.Update(notice);
            this.SaveChanges();
            return Id;
        }

        /// <summary>
        /// A numeric argument of 0 and an empty issuedDate both mean "leave that field unchanged",
        /// so this method cannot set a field to 0. Example: UpdateQuantity(5, toNumber: 200)
        /// changes only ToNumber and the audit fields.
        /// </summary>
        public int UpdateQuantity(int id, int number = 0, int fromNumber = 0, int toNumber = 0, int modifyUser = 0, int currNumber = 0,
            string issuedDate = "")
        {
            var query = (from nt in this.personIncomeTaxNoticeIssuedDAL.GetAll()
                         where nt.Id == id
                         select nt);
            var notice = query.FirstOrDefault();
            if (number != 0)
            {
                notice.Number = number;
            }
            if (fromNumber != 0)
            {
                notice.FromNumber = fromNumber;
            }
            if (toNumber != 0)
            {
                notice.ToNumber = toNumber;
            }

            if (currNumber != 0)
            {
                notice.CurrentNumber = currNumber;
            }
            DateTime iDate;
            if (!string.IsNullOrEmpty(issuedDate))
            {
                // A string that DateTime.TryParse cannot read under the current culture is ignored
                // without error, and the stored date is kept.
                if (DateTime.TryParse(issuedDate, out iDate))
                {
                    notice.NoticeissuedDate = iDate;
                }
            }
            notice.ModifiedBy = modifyUser;
            notice.ModifiedDate = Now;
            this.personIncomeTaxNoticeIssuedDAL.Update(notice);
            this.SaveChanges();
            return notice.Id;
        }

        /// <summary>
        /// Lay danh sach thong bao phat hanh dang su dung theo Id of Customer 
        /// </summary>
        /// <param name="CustomerId"></param>
        /// <returns></returns>
        public List<PersonIncomeTaxNoticeIssuedModel> GetAllNoticeUsingByCustomerId(int CustomerId)
        {
            // A CustomerId of 0 or less applies no customer filter to either table, so notices of
            // every customer come back.
            var query = this.personIncomeTaxNoticeIssuedDAL.GetAll();
            var queryTemp = this.personalIncomeTaxTemptDAL.GetAll();
            if (CustomerId > 0)
            {
                query = query.Where(e => e.CustomerId == CustomerId);
                queryTemp = queryTemp.Where(e => e.CustomerID == CustomerId);
            }
            var query1 = query;
            var query2 = queryTemp;
            // This is an inner join. A notice whose template row is missing is left out, and so is
            // one whose template belongs to another customer when a customer filter is applied.
            var queryJoinSteps = query1.Join(query2, oNotice => oNotice.PersonalIncomeTaxTemptId, oTempt => oTempt.Id,
                (oNotice, oTempt) => new { oNotice, oTempt });
            // Only Activity and UsageExhausted notices pass. ContractNo and DeclarationNo are
            // filled with empty strings, and TemptCode comes from the joined template.
            var queryResults = queryJoinSteps.Where((joined) =>
                joined.oNotice.Status == (int)NoticeIssuedStatus.Activity || 
                joined.oNotice.Status == (int)NoticeIssuedStatus.UsageExhausted)
                .Select(joined => new PersonIncomeTaxNoticeIssuedModel()
                {
                    Id = joined.oNotice.Id,
                    PersonalIncomeTaxTemptId = joined.oNotice.PersonalIncomeTaxTemptId,
                    Symbol = joined.oNotice.Symbol,
                    Number = joined.oNotice.Number,
                    FromNumber = joined.oNotice.FromNumber,
                    ToNumber = joined.oNotice.ToNumber,
                    OldNumber = joined.oNotice.OldNumber,
                    NoticeissuedDate = joined.oNotice.NoticeissuedDate,
                    CustomerId = joined.oNotice.CustomerId,
                    Status = joined.oNotice.Status,
                    FileUrl = joined.oNotice.FileUrl,
                    NumberDelete = joined.oNotice.NumberDelete,
                    CreateBy = joined.oNotice.CreateBy,
                    CreateDate = joined.oNotice.CreateDate,
                    ModifiedBy = joined.oNotice.ModifiedBy,
                    ModifiedDate = joined.oNotice.ModifiedDate,
                    CancelReasons = joined.oNotice.CancelReasons,
                    CurrentNumber = joined.oNotice.CurrentNumber,
                    BranchId = joined.oNotice.BranchId,
                    DeclarationPersonalIncomeTaxId =
                        joined.oNotice.DeclarationPersonalIncomeTaxId,
                    ContractNo = "",
                    DeclarationNo = "",
                    TemptCode = joined.oTempt.TemptCode,
                    ContractNumberId = joined.oNotice.ContractNumberId
                });

            return queryResults.ToList();
        }

        /// <summary>
        /// Every notice of the customer, whatever its status; the caller picks the one it needs.
        /// </summary>
        public List<PersonIncomeTaxNoticeIssuedModel> GetAllByCustomerId(int CustomerId)
        {
            // Calls GetPITNoticeByInfo with only the customer argument, so a CustomerId of 0
            // matches rows whose CustomerId is 0 rather than every row.
            return GetPITNoticeByInfo(CustomerId).ToList();
        }
        /// <summary>
        /// Get thông báo phát hành
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <param name="getNewestDate">True: Lấy thông báo thời gian mới nhất từ NoticeissuedDate</param>
        /// <param name="PITTemptId"></param>
        /// <returns></returns>
        public IQueryable<PersonIncomeTaxNoticeIssuedModel> GetPITNoticeByInfo(int customerId = 0, int branchId = 0, int id = 0, int status = 0,
            int PITTemptId = 0, bool getNewestDate = false)
        {
            // The customer filter is always applied, even for 0. The other arguments add a filter
            // only when they are positive.
            var query = this.personIncomeTaxNoticeIssuedDAL.GetAll()
                        .Where(e => e.CustomerId == customerId);

            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }
            if (id > 0)
            {
                query = query.Where(e => e.Id == id);
            }

            if (PITTemptId > 0)
            {
                query = query.Where(e => e.PersonalIncomeTaxTemptId == PITTemptId);
            }

            if (status > 0)
            {
                query = query.Where(e => e.Status == status);
            }

            if (getNewestDate)
            {
                // The ordering uses CreateDate, newest first; without the flag, rows come in
                // whatever order the database returns.
                query = query.OrderByDescending(e => e.CreateDate);
            }

            // The result is a deferred IQueryable. The filters run in the database when the caller
            // enumerates it, and any Where or Take the caller adds joins the same query.
            return query.Select(e => new PersonIncomeTaxNoticeIssuedModel()
                {
                    Id = e.Id,
                    PersonalIncomeTaxTemptId = e.PersonalIncomeTaxTemptId,
                    Symbol = e.Symbol,
                    Number = e.Number,
                    FromNumber = e.FromNumber,
                    ToNumber = e.ToNumber,
                    OldNumber = e.OldNumber,
                    NoticeissuedDate = e.NoticeissuedDate,
                    CustomerId = e.CustomerId,
                    Status = e.Status,
                    FileUrl = e.FileUrl,
                    NumberDelete = e.NumberDelete,
                    CreateBy = e.CreateBy,
                    CreateDate = e.CreateDate,
                    ModifiedBy = e.ModifiedBy,
                    ModifiedDate = e.ModifiedDate,
                    CancelReasons = e.CancelReasons,
                    CurrentNumber = e.CurrentNumber,
                    BranchId = e.BranchId,
                    DeclarationPersonalIncomeTaxId = e.DeclarationPersonalIncomeTaxId,
                    ContractNumberId = e.ContractNumberId
                });
        }
        /// <summary>
        /// Gia hạn thông báo phát hành.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="customerId"></param>
        /// <param name="symbol"></param>
        /// <param name="branchId"></param>
        /// <param name="isApprove"></param>
        /// <param name="isChangeSymbol"></param>
        /// <param name="deleleId">ID thông báo bằng cũ bị xóa</param>
        public void ExtendNoticeissued(PersonIncomeTaxNoticeIssuedModel model, int customerId,
            string symbol, int branchId = 0, bool isApprove = true, bool isChangeSymbol = false, int deleleId = 0)
        {
            // The notice to extend must match id, customer and symbol, and also the branch when
            // branchId is positive.
            var query = this.personIncomeTaxNoticeIssuedDAL.GetAll()
                .Where(e => e.CustomerId == customerId && e.Symbol == symbol
                    && e.Id == model.Id);
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }
            PersonIncomeTaxNoticeIssued obj = query.FirstOrDefault();

            // The old notice is matched by id and customer only. It is checked only when
            // isChangeSymbol is true, so deleleId is ignored otherwise.
            var queryDel = this.personIncomeTaxNoticeIssuedDAL.GetAll()
                .Where(e => e.CustomerId == customerId
                    && e.Id == deleleId);

            if (obj == null)
            {
                throw new BusinessException("Không tìm thấy TBPH để gia hạn");
            }

            if (isChangeSymbol && !queryDel.Any())
            {
                throw new BusinessException("Không tìm thấy TBPH để cập nhật");
            }
            // Number, range, ModifiedBy, CancelReasons and CreateBy are overwritten from the
            // model. CurrentNumber, Symbol, template id and contract id keep their stored values.
            obj.Number = model.Number;
            obj.FromNumber = model.FromNumber;
            obj.ToNumber = model.ToNumber;
            obj.ModifiedBy = model.ModifiedBy;
            obj.ModifiedDate = Now;
            obj.CancelReasons = model.CancelReasons;
            obj.CreateBy = model.CreateBy;

            //Hiện tại chưa giả ứng quan hệ 1 - 1 giữa hồ sơ khai thuế và thông báo phát hành
            //nên gia hạn thì sẽ không thay đổi giá trị declarationtaxId

            //Nếu update thì vẫn mặc định là chưa duyệt, để Role Admin thực hiện duyệt lại một lần nữa
            if (!isApprove)
            {
                obj.Status = model.Status;
            }

            //Nếu thay đổi ký hiệu, xóa TBPH cũ
            if (isChangeSymbol)
            {
                // The old notice is removed through the DAL's Delete, not flagged with status 3 as
                // in DeletePersonIncomeTaxNoticeIssued. The removal and the update below are
                // committed by one SaveChanges.
                this.personIncomeTaxNoticeIssuedDAL.Delete(e => e.Id == deleleId);
            }
            this.personIncomeTaxNoticeIssuedDAL.Update(obj);
            SaveChanges();
        }

        /// <summary>
        /// Edits only a notice of the given customer in status 1 or 6; anything else throws. Number
        /// and range are always overwritten. Contract id and template id change only when the model
        /// gives a positive value, and symbol only when it is non-empty.
        /// </summary>
        public void UpdateAddNoticeissued(PersonIncomeTaxNoticeIssuedModel model, int customerId, int id)
        {
            PersonIncomeTaxNoticeIssued obj = this.personIncomeTaxNoticeIssuedDAL.GetAll()
                .Where(e => e.Id == id && e.CustomerId == customerId
                && (e.Status == 1 
                    || e.Status == 6)).FirstOrDefault();

            if (obj == null)
            {
                throw new BusinessException("Không tìm thấy thông báo phát hành");
            }
            obj.ModifiedBy = model.ModifiedBy;
            obj.ModifiedDate = Now;
            obj.Number = model.Number;
            obj.FromNumber = model.FromNumber;
            obj.ToNumber = model.ToNumber;

            if (model.ContractNumberId > 0)
            {
                obj.ContractNumberId = model.ContractNumberId;
            }

            if (model.PersonalIncomeTaxTemptId > 0)
            {
                obj.PersonalIncomeTaxTemptId = model.PersonalIncomeTaxTemptId;
            }
            if (!string.IsNullOrEmpty(model.Symbol))
            {
                obj.Symbol = model.Symbol;
            }

            //Nếu là trường hợp đang gia hạn TB thì sẽ đổi về tt chưa duyệt
            if (obj.Status == 6)
            {
                obj.Status = 1;
            }
            this.personIncomeTaxNoticeIssuedDAL.Update(obj);
            SaveChanges();
        }

        /// <summary>
        /// Lay notice moi nhat dang hoat dong. lọc theo ko phải hết hạn và đã duyệt
        /// </summary>
        /// <param name="PITTemptId"></param>
        /// <param name="customerId"></param>
        /// <param name="branchId"></param>
        /// <returns></returns>
        public PersonIncomeTaxNoticeIssuedModel GetLastestNotice(int PITTemptId, int customerId, int branchId = 0)
        {
            // Notices are narrowed by template, customer and optional branch, then projected to a
            // few fields. The query below is loaded twice with ToList, and each copy is filtered
            // in memory, once to Activity and once to UsageExhausted.
            var query = this.personIncomeTaxNoticeIssuedDAL.GetAll()
                .Where(e => e.PersonalIncomeTaxTemptId == PITTemptId && e.CustomerId == customerId);

            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }

            var query1 = query.Select(e => new PersonIncomeTaxNoticeIssuedModel
            {
                Id = e.Id,
                Number = e.Number,
                ToNumber = e.ToNumber,
                FromNumber = e.FromNumber,
                Status = e.Status,
                CreateDate = e.CreateDate, BranchId = e.BranchId,
                NoticeissuedDate = e.NoticeissuedDate,
                CurrentNumber = e.CurrentNumber, CustomerId = e.CustomerId
            });
            //Nguyên nhân dùng 2 thuộc tính này thì do hàm Max() của EF ko thể break đc nếu có 2 nhiều giá trị Max lớn nhất
            //Ta kết hợp với hàm FirstOrDefault, lấy kết quả đầu tiên tìm được khi thay hàm Max().
            var queryActivity = query1.ToList().Where(e => e.Status == (int)NoticeIssuedStatus.Activity).ToList();
            var queryExhausted = query1.ToList().Where(e => e.Status == (int)NoticeIssuedStatus.UsageExhausted).ToList();
            // When both lists have rows, maxDate becomes the later of the two newest
            // NoticeissuedDate values and hasItem is set. On equal dates the exhausted value is
            // taken, which is the same date.
            DateTime? maxDate = new DateTime?();
            bool hasItem = false;
            if (queryActivity.Count > 0 && queryExhausted.Count > 0)
            {
                var maxActivityDate = queryActivity.Max(ord=>ord.NoticeissuedDate);
                var maxExhaustedDate = queryExhausted.Max(ord=>ord.NoticeissuedDate);
                maxDate = maxActivityDate > maxExhaustedDate ? maxActivityDate : maxExhaustedDate;
                hasItem = true;
            }
            if (queryActivity.Count > 0 && queryExhausted.Count > 0 && hasItem)
            {
                // Among notices dated maxDate, the highest Id wins, and an Activity notice is
                // preferred over an exhausted one. Example: Activity ids 5 and 7 and exhausted id
                // 9, where 7 and 9 share the newest date. maxDate is that date, and 7 is returned
                // even though 9 has a larger Id.
                var latestActivity = (from e in queryActivity
                                       select e).ToList().Where(o =>
                                            o.NoticeissuedDate == maxDate)
                                        .OrderByDescending(ord => ord.Id).FirstOrDefault();
                var latestExhausted = (from e in queryExhausted
                            select e).ToList().Where(o =>
                                       o.NoticeissuedDate == maxDate)
                                        .OrderByDescending(ord => ord.Id).FirstOrDefault();
                // latestActivity is null when the newest date belongs only to exhausted notices,
                // so the exhausted match is returned instead.
                if (latestActivity == null)
                {
                    return latestExhausted;
                }
                return latestActivity;
            }
            else if (queryActivity.Count > 0 && !hasItem)
            {
                // Only one status list has rows in this branch and the next, so that list's own
                // newest date is used, with the same highest-Id tie-break.
                maxDate = queryActivity.Max(ord => ord.NoticeissuedDate);
                return (from e in queryActivity
                        select e)
                                       .ToList().Where(o =>
                                            o.NoticeissuedDate == maxDate)
                                        .OrderByDescending(ord => ord.Id).FirstOrDefault<PersonIncomeTaxNoticeIssuedModel>();
            }
            else if (queryExhausted.Count > 0 && !hasItem)
            {
                maxDate = queryExhausted.Max(ord => ord.NoticeissuedDate);
                return (from e in queryExhausted
                        select e)
                                       .ToList().Where(o =>
                                            o.NoticeissuedDate == maxDate)
                                        .OrderByDescending(ord => ord.Id).FirstOrDefault<PersonIncomeTaxNoticeIssuedModel>();
            }
            // Reached when no notice is in Activity or UsageExhausted status.
            return null;
        }

        /// <summary>
        /// Lấy thông báo phát hành đang CHƯA hết khác hết mã số thuế
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public IQueryable<PersonIncomeTaxNoticeIssuedModel> GetUsingPITNoticesWithPaging(out int total,
            int skip = 0, int take = 0, int customerId = 0)
        {
            // Lists only the customer's Activity notices; a customerId of 0 matches rows whose
            // CustomerId is 0.
            var query = this.personIncomeTaxNoticeIssuedDAL.GetAll()
               .Where(e => e.CustomerId == customerId && e.Status == (int)NoticeIssuedStatus.Activity);

            var queryCustomer = this.personalIncomeTaxTemptDAL.GetAll();
            var query1 = query;
            var query2 = queryCustomer;
            // GroupJoin followed by DefaultIfEmpty forms a left join, so a notice with no matching
            // template still appears, with an empty TemptCode.
            var queryJoinSteps =
                query1.GroupJoin(query2, notice => notice.PersonalIncomeTaxTemptId, sample => sample.Id,
                    (notice, _customerSamples) => new { notice, _customerSamples });
            var queryResults = queryJoinSteps.SelectMany(joined =>
                joined._customerSamples.DefaultIfEmpty(),
                (joined, _customerSample) => new PersonIncomeTaxNoticeIssuedModel()
                {
                    Id = joined.notice.Id,
                    PersonalIncomeTaxTemptId = joined.notice.PersonalIncomeTaxTemptId,
                    Symbol = joined.notice.Symbol,
                    Number = joined.notice.Number,
                    FromNumber = joined.notice.FromNumber,
                    ToNumber = joined.notice.ToNumber,
                    OldNumber = joined.notice.OldNumber,
                    NoticeissuedDate = joined.notice.NoticeissuedDate,
                    CustomerId = joined.notice.CustomerId,
                    Status = joined.notice.Status,
                    FileUrl = joined.notice.FileUrl,
                    NumberDelete = joined.notice.NumberDelete,
                    CreateBy = joined.notice.CreateBy,
                    CreateDate = joined.notice.CreateDate,
                    ModifiedBy = joined.notice.ModifiedBy,
                    ModifiedDate = joined.notice.ModifiedDate,
                    CancelReasons = joined.notice.CancelReasons,
                    CurrentNumber = joined.notice.CurrentNumber,
                    BranchId = joined.notice.BranchId,
                    DeclarationPersonalIncomeTaxId =
                        joined.notice.DeclarationPersonalIncomeTaxId,
                    TemptCode = _customerSample != null ? _customerSample.TemptCode : string.Empty
                });
            // Pages follow a fixed order, newest Id first, so consecutive skip values do not
            // repeat or drop rows between calls on unchanged data.
            queryResults = queryResults.OrderByDescending(e => e.Id);
            // The total is counted on the full ordered query before paging, so it reports every
            // match, not the size of the page.
            total = queryResults.Select(e => e.Id).Count();
            // A skip or take of 0 leaves that step out, so take 0 returns every remaining row.
            if (skip > 0)
            {
                queryResults = queryResults.Skip(skip);
            }
            if (take > 0)
            {
                queryResults = queryResults.Take(take);
            }
            return queryResults;
        }


        /// <summary>
        /// Returns every notice of the customer except those in the Delete status, narrowed to one
        /// id when id is positive. Like the other query methods, it stays deferred until the caller
        /// enumerates it.
        /// </summary>
        public IQueryable<PersonIncomeTaxNoticeIssuedModel> GetNotices(int customerId = 0, int id = 0)
        {
            var query = this.personIncomeTaxNoticeIssuedDAL.GetAll()
                        .Where(e => e.CustomerId == customerId && e.Status != (int)NoticeIssuedStatus.Delete);

            if (id > 0)
            {
                query = query.Where(e => e.Id == id);
            }

            return query.Select(notice => new PersonIncomeTaxNoticeIssuedModel()
                {
                     Id= notice.Id,
            PersonalIncomeTaxTemptId= notice.PersonalIncomeTaxTemptId,
            Symbol= notice.Symbol,
            Number= notice.Number,
            FromNumber= notice.FromNumber,
            ToNumber= notice.ToNumber,
            OldNumber= notice.OldNumber,
            NoticeissuedDate= notice.NoticeissuedDate,
            CustomerId= notice.CustomerId,
            Status= notice.Status,
            FileUrl= notice.FileUrl,
            NumberDelete= notice.NumberDelete,
            CreateBy= notice.CreateBy,
            CreateDate= notice.CreateDate,
            ModifiedBy= notice.ModifiedBy,
            ModifiedDate= notice.ModifiedDate,
            CancelReasons= notice.CancelReasons,
            CurrentNumber= notice.CurrentNumber,
            BranchId= notice.BranchId,
            DeclarationPersonalIncomeTaxId = notice.DeclarationPersonalIncomeTaxId,
            ContractNumberId = notice.ContractNumberId
                });
        }
        
        #endregion
    }
}
