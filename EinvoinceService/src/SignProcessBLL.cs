/*
 * Manages SignProcess rows, each keyed by a notice id and a byte Type, and lets callers count,
 * read, insert or delete them. Before adding a row, an insert checks whether that notice id and
 * Type already have one, and returns 0 instead of adding a second. Batch methods take the Type
 * from the first model and act only on models with that Type. Each write is committed through the
 * base class's SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StackExchange.Redis;
using Einvoince.Domain;
using Newtonsoft.Json;
using Einvoince.DAL;

namespace Einvoince.Service
{
    public class SignProcessBLL : BLLBase
    {
        private ISignProcessDAL signProcessDAL;
        public SignProcessBLL(string connectionString = "") : base(connectionString)
        {
            signProcessDAL = new SignProcessDAL(base.DatabaseFactory);
        }

        /// <summary>
        /// Counts matching rows rather than distinct ids; for example, ids 1, 2 and 3 with rows
        /// only for 1 and 3 at this Type give 2.
        /// </summary>
        public int CheckSignSessionByNoticeIds(List<int> noticeIds, byte Type)
        {
            return signProcessDAL.GetAll().Where(e => noticeIds.Contains(e.NoticeissuedId) && e.Type == Type).Count();
        }

        public int CheckSignSessionByNoticeId(int noticeId, byte Type)
        {
            return signProcessDAL.GetAll().Where(e => e.NoticeissuedId == noticeId && e.Type == Type).Count();
        }

        public long InsertSignProcess(SignProcessModel model)
        {
            // A row is added only when no row with this notice id and Type exists; the result is
            // then the new Id, otherwise 0.
            if (signProcessDAL.GetAll().Where(e => e.Type == model.Type && e.NoticeissuedId == model.NoticeissuedId).Count() == 0)
            {
                var newprocess = new SignProcess
                {
                    CreateDate = Now,
                    NoticeissuedId = model.NoticeissuedId,
                    Type = model.Type
                };

                signProcessDAL.Add(newprocess);
                SaveChanges();
                return newprocess.Id;
            }
            return 0;
        }

        public long InsertSignProcesses(List<SignProcessModel> models)
        {
            // models must contain at least one item; its Type applies to the whole batch, and
            // models with other Types are ignored.
            var dataType = models.FirstOrDefault().Type;
            // Distinct ensures a notice id repeated in the batch is checked and added only once.
            var noticeIds = models.Where(e => e.Type == dataType).Select(e => e.NoticeissuedId).Distinct().ToList();
            var process = new List<SignProcess>();
            foreach (var NoticeissuedId in noticeIds)
            {
                if (signProcessDAL.GetAll().Where(e => e.Type == dataType && e.NoticeissuedId == NoticeissuedId).Count() == 0)
                {
                    var newprocess = new SignProcess
                    {
                        CreateDate = Now,
                        NoticeissuedId = NoticeissuedId,
                        Type = dataType
                    };
                    process.Add(newprocess);
                    signProcessDAL.Add(newprocess);
                }
            }
            // A single SaveChanges commits every added row together, and it runs even when nothing
            // was added.
            SaveChanges();
            var firstProcess = process.FirstOrDefault();
            // Only the first new row's Id is returned; for example, ids 5 and 6 with 5 already
            // present return the Id created for 6, and the result is 0 when every id already had a
            // row.
            return firstProcess != null ? firstProcess.Id : 0;
        }

        public void DeleteSignProcesses(List<SignProcessModel> models)
        {
            var dataType = models.FirstOrDefault().Type;
            foreach (var noticeId in models.Where(e => e.Type == dataType).Select(e => e.NoticeissuedId).Distinct().ToList())
            {
                // At most one matching row per notice id is deleted.
                var finds = signProcessDAL.GetAll().Where(e => e.NoticeissuedId == noticeId && e.Type == dataType).FirstOrDefault();
                if (finds != null)
                {
                    signProcessDAL.Delete(finds);
                }
            }
            SaveChanges();
        }

        public void DeleteSignProcess(SignProcessModel model)
        {
            var process = signProcessDAL.GetAll().Where(e => e.NoticeissuedId == model.NoticeissuedId && e.Type == model.Type).FirstOrDefault();
            if (process != null)
            {
                signProcessDAL.Delete(process);
            }
            // SaveChanges runs even when no row matched.
            SaveChanges();
        }

        public SignProcessModel GetSignProcessByNoticeId(int noticeId, byte Type)
        {
            return signProcessDAL.GetAll().Where(e => e.NoticeissuedId == noticeId && e.Type == Type).Select(e => new SignProcessModel
            {
                Id = e.Id,
                NoticeissuedId = e.NoticeissuedId,
                CreateDate = e.CreateDate,
                Type = e.Type
            }).FirstOrDefault();
        }

        public List<SignProcessModel> GetAllSignProcessByNoticeIds(List<int?> Ids, byte Type)
        {
            // Returns an empty list when nothing matches; the results are materialized before
            // returning.
            return signProcessDAL.GetAll().Where(e => Ids.Contains(e.NoticeissuedId) && e.Type == Type).Select(e => new SignProcessModel
            {
                Id = e.Id,
                NoticeissuedId = e.NoticeissuedId,
                CreateDate = e.CreateDate,
                Type = e.Type
            }).ToList();
        }

        public SignProcessModel GetSignProcessById(long Id)
        {
            // Returns null when no row has this Id.
            return signProcessDAL.GetAll().Where(e => e.Id == Id).Select(e => new SignProcessModel
            {
                Id = e.Id,
                NoticeissuedId = e.NoticeissuedId,
                CreateDate = e.CreateDate,
                Type = e.Type
            }).FirstOrDefault();
        }
    }
}
