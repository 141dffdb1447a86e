/*
 * Records and reads logs of logins, agency changes per tax code, user actions, record moves, undo
 * and link processes, exchanged messages and errors. Each log kind has its own DAL, and the
 * constructor builds all of them on the base class's DatabaseFactory. Insert methods copy a model
 * onto a new entity, add it and commit with the inherited SaveChanges; some of them stamp the time
 * from the base class's Now. Readers either return a finished list, joining users in to supply a
 * UserName, or hand back an unexecuted IQueryable of models for the caller to filter further and
 * run.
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
    public class LogBLL : BLLBase
    {
        private ItblLogLoginDAL logLoginDAL;
        private ItblLogExchangeAgencyDAL logExchangeAgencyDAL;
        private ItblUserDAL userDAL;
        private ItblLogActionDAL logActionDAL;
        private ILogMovingDAL logMovingDAL;
        private ILogProcessDAL logProcessDAL;
        private ILogMessageDAL logMessageDAL;
        private ILogErrorDAL _logErrorDAL;
        public LogBLL(string connectionString = "")
            : base(connectionString)
        {
            logLoginDAL = new tblLogLoginDAL(DatabaseFactory);
            logExchangeAgencyDAL = new tblLogExchangeAgencyDAL(DatabaseFactory);
            userDAL = new tblUserDAL(DatabaseFactory);
            logActionDAL = new tblLogActionDAL(DatabaseFactory);
            this.logMovingDAL = new LogMovingDAL(DatabaseFactory);
            this.logProcessDAL = new LogProcessDAL(DatabaseFactory);
            this.logMessageDAL = new LogMessageDAL(DatabaseFactory);
            _logErrorDAL = new LogErrorDAL(DatabaseFactory);
        }

        /// <summary>
        /// Unlike InsertLogAction, this keeps the Id and CreateDate exactly as the model gives
        /// them.
        /// </summary>
        public void InsertLogLogin(LogLoginModel model)
        {
            tblLogLogin item = new tblLogLogin();
            item.Id = model.Id;
            item.UserId = model.UserId;
            item.Action = model.Action;
            item.CreateDate = model.CreateDate;
            logLoginDAL.Add(item);
            SaveChanges();
        }

        /// <summary>
        /// Copies every field from the model, Id and CreateDate included, and commits at once.
        /// </summary>
        public void InsertLogExchangeAgencyService(LogExchangeAgencyModel model)
        {
            tblLogExchangeAgency item = new tblLogExchangeAgency();
            item.Id = model.Id;
            item.UserId = model.UserId;
            item.Taxcode = model.Taxcode;
            item.AgencyOld = model.AgencyOld;
            item.AgencyNew = model.AgencyNew;
            item.CreateBy = model.CreateBy;
            item.CreateDate = model.CreateDate;
            item.Notes = model.Notes;
            logExchangeAgencyDAL.Add(item);
            SaveChanges();
        }

        /// <summary>
        /// An empty or null Taxcode skips the tax code filter, so every agency change is listed.
        /// </summary>
        public List<LogExchangeAgencyModel> GetListExchangeAgencyByTaxcode(int page, int PageSize, out int Total, string Taxcode)
        {
            var logExchang = logExchangeAgencyDAL.GetAll();

            if (!string.IsNullOrEmpty(Taxcode))
            {
                logExchang = logExchang.Where(e => e.Taxcode == Taxcode);
            }

            var listUser = userDAL.GetAll();
            var listData = from logAgency in logExchang
                           join user in listUser on logAgency.UserId equals user.Id
                           select new LogExchangeAgencyModel()
                           {
                               Id = logAgency.Id,
                               UserId = logAgency.UserId,
                               Taxcode = logAgency.Taxcode,
                               AgencyOld = logAgency.AgencyOld,
                               AgencyNew = logAgency.AgencyNew,
                               CreateBy = logAgency.CreateBy,
                               CreateDate = logAgency.CreateDate,
                               Notes = logAgency.Notes,
                               UserName = user.UserName
                           };
            // Total counts joined rows before paging, so a log entry whose UserId matches no user
            // is neither counted nor returned.
            Total = listData.Count();
            listData = listData.OrderBy(e => e.Id);
            // page is 1-based: page 2 with PageSize 20 skips 20 rows and takes the next 20,
            // ordered by Id ascending.
            listData = listData.Skip((page - 1) * PageSize);
            listData = listData.Take(PageSize);

            return listData.ToList();
        }

        /// <summary>
        /// CreateDate is stamped with the base class's Now instead of being taken from the model,
        /// while Data and Time are copied as given.
        /// </summary>
        public void InsertLogAction(LogActionModel model)
        {
            tblLogAction item = new tblLogAction();
            item.UserId = model.UserId;
            item.Action = model.Action;
            item.CreateDate = Now;
            item.Data = model.Data;
            item.Time = model.Time;
            logActionDAL.Add(item);
            SaveChanges();
        }

        /// <summary>
        /// taxCode must match exactly and a type of 0 means any type. The returned query is not run
        /// here; it executes when the caller enumerates it.
        /// </summary>
        public IQueryable<LogMovingModel> GetMovings(string taxCode, int type = 0)
        {
            var log = logMovingDAL.GetAll().Where(e => e.Taxcode == taxCode);
            if (type != 0)
                log = log.Where(e => e.Type == type);
            return log.Select(e => new LogMovingModel()
            {
                Id = e.Id,
                NewId = e.NewId,
                OldId = e.OldId,
                Taxcode = e.Taxcode,
                Type = e.Type,
                MoveDate = e.MoveDate
            });
        }

        /// <summary>
        /// Both overloads store the same fields, stamp MoveDate with Now and return the Id the
        /// entity holds after SaveChanges.
        /// </summary>
        public int InsertMoving(string taxCode, int oldId, int newId, int type)
        {
            LogMoving log = new LogMoving();
            log.NewId = newId;
            log.OldId = oldId;
            log.Taxcode = taxCode;
            log.Type = type;
            log.MoveDate = this.Now;
            logMovingDAL.Add(log);
            SaveChanges();
            return log.Id;
        }

        public int InsertMoving(LogMovingModel model)
        {
            LogMoving log = new LogMoving();
            log.NewId = model.NewId;
            log.OldId = model.OldId;
            log.Taxcode = model.Taxcode;
            log.Type = model.Type;
            log.MoveDate = this.Now;
            logMovingDAL.Add(log);
            SaveChanges();
            return log.Id;
        }

        /// <summary>
        /// Replaces NewId, OldId, Taxcode and Type on the moving record found by model.Id and
        /// leaves MoveDate as stored; model.Id must match an existing record, because the lookup
        /// result is used directly.
        /// </summary>
        public void UpdateProduct(LogMovingModel model)
        {
            var move = logMovingDAL.GetAll().FirstOrDefault(e => e.Id == model.Id);
            move.NewId = model.NewId;
            move.OldId = model.OldId;
            move.Taxcode = model.Taxcode;
            move.Type = model.Type;
            logMovingDAL.Update(move);
            SaveChanges();
        }

        #region LogProcess
        /// <summary>
        /// TaxCode is compared exactly, so the default empty string matches only rows whose TaxCode
        /// is empty. Rows become models first; their users are then fetched in one query by the
        /// collected UserIds and joined in memory.
        /// </summary>
        public List<LogProcessModel> GetLogProcessByTaxCode(string TaxCode = "")
        {
            var pro = logProcessDAL.GetAll().Where(e => e.TaxCode == TaxCode);
            if (pro == null)
                throw new BusinessException("Không tìm thấy dữ liệu.");
            var logProcessModels = pro.Select(e => new LogProcessModel()
            {
                Id = e.Id,
                Action = e.Action,
                Date = e.Date,
                Reason = e.Reason,
                Document = e.Document,
                UserId = e.UserId,
                Result = e.Result,
                TaxCode = e.TaxCode
            }).ToList();

            var arrlogProcess = logProcessModels.Select(e => e.UserId).ToArray();
            var listUser = userDAL.GetAll().Where(e => arrlogProcess.Contains(e.Id)).Select(e => new
            {
                e.Id,
                userName = e.UserName
            }).ToList();
            // The inner join drops any process entry whose UserId has no user. Action codes 1 to 6
            // each get their own strAction label, and any other code, 0 or 7 for instance, falls
            // through to the last label.
            var result = logProcessModels.Join(listUser,
                  d => d.UserId,
                  u => u.Id,
                  (d, u) => new LogProcessModel()
                  {
                      Id = d.Id,
                      Action = d.Action,
                      Date = d.Date,
                      Reason = d.Reason,
                      Document = d.Document,
                      UserId = d.UserId,
                      Result = d.Result,
                      TaxCode = d.TaxCode,
                      UserName = u.userName,
                      strAction = (d.Action == 1 ? "Undo TB03" : d.Action == 2 ? "Undo hủy -> đã ký" : d.Action == 3 ? "Undo đã ký -> chưa ký" : d.Action == 4 ? "Undo mẫu đã duyệt -> chưa duyệt" : d.Action == 5 ? "Undo mẫu chưa duyệt -> đã duyệt" : d.Action == 6 ? "Liên kết điều chỉnh" : "Liên kết thay thế")
                  }).ToList();
            return result;
        }
        #endregion LogProcess

        /// <summary>
        /// Stores topic in MNTNhan and the message text in XML. Returns topic followed by the
        /// stored Time formatted with ToString, whose format depends on the current culture.
        /// </summary>
        public string AddLogMessage(string topic, string message, bool isReceive = true)
        {
            var data = new LogMessage()
            {
                IsReceive = isReceive,
                Time = Now,
                MNTNhan = topic,
                XML = message
            };
            logMessageDAL.Add(data);
            SaveChanges();
            return topic + data.Time.ToString();
        }

        /// <summary>
        /// Each filter is skipped when its argument is empty or null. The date range applies only
        /// when both fromDate and toDate are given, and it includes both ends, so one bound alone
        /// filters nothing. The result is an unexecuted query.
        /// </summary>
        public IQueryable<LogMessageModel> GetLogMessages(string userName = "", DateTime? fromDate = null, DateTime? toDate = null, bool? isReceive = null)
        {
            var logMessages = logMessageDAL.GetAll();
            if (!string.IsNullOrEmpty(userName)) {
                logMessages = logMessages.Where(e => e.MNTNhan == userName);
            }
            if (fromDate != null && toDate != null)
            {
                logMessages = logMessages.Where(e => fromDate <= e.Time && e.Time <= toDate);
            }
            if (isReceive != null) {
                logMessages = logMessages.Where(e => e.IsReceive == isReceive);
            }
            return logMessages.Select(e => new LogMessageModel() {
                IsReceive = e.IsReceive,
                MNTNhan = e.MNTNhan,
                XML = e.XML,
                Time = e.Time,
                Id = e.id
            });
        }


        /// <summary>
        /// Loads every error whose Date lies between FDate and TDate, both ends included, into
        /// memory. totalPage is set to the number of those rows, and the list is then mapped to
        /// models through mapper.
        /// </summary>
        public List<LogErrorModel> GetLogError(out int totalPage, DateTime FDate, DateTime TDate)
        {
            var query = _logErrorDAL.GetAll().Where(e => FDate <= e.Date && e.Date <= TDate).ToList();
            totalPage = query.Count;
            return mapper.Map<List<LogError>, List<LogErrorModel>>(query);
        }
    }
}
