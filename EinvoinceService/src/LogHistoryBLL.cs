/*
 * Reads and writes audit-log rows kept in tblLogHistory, keyed by a module name and a module id.
 * The contract history list is built as raw SQL, run through SQLSupport and mapped to
 * LogHistoryModel. Single-row lookups, inserts and the notice history go through LINQ over DAL
 * objects that all share the base class's DatabaseFactory. The SQLSupport instance has its own
 * connection string, so the raw query and the DAL calls may not share a connection or transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using Library;
using Library.Extensions;
using AutoMapper;

namespace Einvoince.Service
{
    public class LogHistoryBLL : BLLBase
    {
        private readonly ItblLogHistoryDAL logHistoryDAL;
        private readonly ItblEContractDAL EcontractDAL;
        private readonly ItblContractDAL contractDAL;
        private readonly ItblPackageDAL packageDAL;
        private readonly ItblUserDAL userDAL;
        private readonly IRoleGroupUserDAL roleGroupUserDAL;
        private readonly IRoleGroupDAL roleGroupDAL;
        /// <summary>
        /// Executes the hand-built query in GetListContractHistory; the DAL fields serve the
        /// LINQ-based methods.
        /// </summary>
        private readonly SQLSupport sql;
        /// <summary>
        /// Field initializers run before the constructor body, so this fallback is already set when
        /// the constructor decides which connection string SQLSupport gets.
        /// </summary>
        private string strCon = CGlobal.ConnectionString;

        public LogHistoryBLL(string connectionString = "")
            : base(connectionString)
        {
            logHistoryDAL = new tblLogHistoryDAL(DatabaseFactory);
            packageDAL = new tblPackageDAL(DatabaseFactory);
            contractDAL = new tblContractDAL(DatabaseFactory);
            EcontractDAL = new tblEContractDAL(DatabaseFactory);
            userDAL = new tblUserDAL(DatabaseFactory);
            // An empty or null argument falls back to CGlobal.ConnectionString for SQLSupport
            // only; the base constructor still receives the argument exactly as passed.
            sql = new SQLSupport(string.IsNullOrEmpty(connectionString) ? strCon : connectionString);
        }

        /// <summary>
        /// LoadType 0 joins tblEContract and LoadType 1 joins tblContract to add contract and
        /// package columns; any other value returns only the log columns.
        /// </summary>
        public List<LogHistoryModel> GetListContractHistory(string module, int Id, int LoadType = 0)
        {
            // ActionByName is "(" + prefix + ") " + FullName. UserType 1 or 2 takes the first
            // RoleGroup name of Type 1, and 3 or 4 the first of Type 2. Any other type takes the
            // customer's Taxcode. With SQL Server's default null concatenation, a missing user, a
            // null name or a missing prefix makes the whole value NULL.
            string q = string.Format(@" SELECT
                                            a.[Id] AS [Id],
                                            a.[ModuleName] AS [ModuleName], 
                                            a.[ModuleId] AS [ModuleId], 
                                            a.[Action] AS [Action], 
                                            a.[ActionDate] AS [ActionDate],
	                                        ('(' + (
		                                        CASE 
                                                   WHEN u.UserType = 1 or u.UserType = 2 THEN (select top 1 name from [dbo].[RoleGroup] where Type = 1)
                                                   WHEN u.UserType = 3 or u.UserType = 4 THEN (select top 1 name from [dbo].[RoleGroup] where Type = 2)
		                                           ELSE (select top 1 Taxcode from [dbo].[tblCustomer] where Id = u.CustomerId) 
                                               END
	                                        ) + ') ' + u.FullName) AS [ActionByName],
	                                        a.[Note] AS [Note]
	                                        
	                                   ");
            string sqlCmd = "FROM [dbo].[tblLogHistory] a with (NOLOCK)";
            string sqlJoin = string.Format(@" LEFT JOIN [dbo].[tblUser] u on u.Id = a.ActionBy");
            // Doubling single quotes keeps the module text inside the '{0}' literal; Id is an int,
            // so it is formatted as digits.
            string safeModule = (module ?? string.Empty).Replace("'", "''");
            // A row matches when the id is either its ModuleId or its NumberParam1, so logs that
            // carry the contract only in NumberParam1 are also returned.
            string sqlWhere = string.Format(@" Where a.ModuleName = '{0}' and (a.ModuleId = {1} or a.NumberParam1 = {2}) ", safeModule, Id, Id);

            if (LoadType == 0)
            {
                q += string.Format(@", c.ContactNumber as [ContactNumber]
	                                          , p.Name as [PackageName]
	                                          , c.Quantum as [Quantum]
	                                          , c.Moneys as [Moneys]
	                                          , p.Unit as [Unit]");
                // The join uses the same ModuleId-or-NumberParam1 test. If both values point at
                // different existing contracts, the log row appears once per matching contract.
                sqlJoin += string.Format(@" LEFT JOIN [dbo].[tblEContract] c on c.Id = a.ModuleId or c.Id = a.NumberParam1
	                                         LEFT JOIN [dbo].[tblPackage] p on p.Id = c.PackageId ");
            }
            else if (LoadType == 1)
            {
                q += string.Format(@", c.ContactNumber as [ContactNumber]
	                                          , p.Name as [PackageName]
	                                          , c.Quantum as [Quantum]
	                                          , c.Moneys as [Moneys]
	                                          , p.Unit as [Unit]");
                sqlJoin += string.Format(@" LEFT JOIN [dbo].[tblContract] c on c.Id = a.ModuleId or c.Id = a.NumberParam1
	                                         LEFT JOIN [dbo].[tblPackage] p on p.Id = c.PackageId ");
            }
            

            // The pieces must be joined in this order: SELECT columns, FROM, joins, WHERE. That is
            // why extra columns and joins were appended to q and sqlJoin before this point.
            var querySQL = q + sqlCmd + sqlJoin + sqlWhere;

            // Only the first result table is used. The ToList extension then maps its columns onto
            // LogHistoryModel.
            DataTable dt = sql.ExecuteDataset(false, querySQL).Tables[0];

            return dt.ToList<LogHistoryModel>();
        }

        /// <summary>
        /// Looks up a log row by its primary key and copies only the five string, date and number
        /// parameters. Returns null when no row has that Id.
        /// </summary>
        public LogHistoryModel GetContractHistory(int Id)
        {
            
            return logHistoryDAL.GetAll().Where(s => s.Id == Id).Select(s => new LogHistoryModel
            {
               StringParam1 = s.StringParam1
               , StringParam2 = s.StringParam2
               , StringParam3 = s.StringParam3
               , StringParam4 = s.StringParam4
               , StringParam5 = s.StringParam5
               , DateParam1 = s.DateParam1
               , DateParam2 = s.DateParam2
               , DateParam3 = s.DateParam3
               , DateParam4 = s.DateParam4
               , DateParam5 = s.DateParam5
               , NumberParam1 = s.NumberParam1
               , NumberParam2 = s.NumberParam2
               , NumberParam3 = s.NumberParam3
               , NumberParam4 = s.NumberParam4
               , NumberParam5 = s.NumberParam5
            }).FirstOrDefault(); ;
        }

        public void InsertLogHistory(LogHistoryModel model)
        {
            // ActionDate always comes from the server's local clock at insert time, so any
            // ActionDate set on the model is ignored. Id is not copied either.
            tblLogHistory logHistoryDB = new tblLogHistory
            {
                ModuleName = model.ModuleName
                , ModuleId = model.ModuleId
                , Action = model.Action
                , ActionBy = model.ActionBy
                , ActionDate = DateTime.Now
                , Note = model.Note
	            , NumberParam1 = model.NumberParam1
	            , NumberParam2 = model.NumberParam2
	            , NumberParam3 = model.NumberParam3
	            , NumberParam4 = model.NumberParam4
	            , NumberParam5 = model.NumberParam5
	            , StringParam1 = model.StringParam1
	            , StringParam2 = model.StringParam2
	            , StringParam3 = model.StringParam3
	            , StringParam4 = model.StringParam4
	            , StringParam5 = model.StringParam5
	            , DateParam1 = model.DateParam1
	            , DateParam2 = model.DateParam2
	            , DateParam3 = model.DateParam3
	            , DateParam4 = model.DateParam4
	            , DateParam5 = model.DateParam5
            };

            // Each call adds one entity and calls SaveChanges right after, so each insert is saved
            // on its own rather than batched with later ones.
            logHistoryDAL.Add(logHistoryDB);

            SaveChanges();
        }

        /// <summary>
        /// Finds the log for an input-invoice sync by ModuleId and returns its Note plus all
        /// parameters, or null if none exists. No ordering is applied, so when several rows match,
        /// which one comes back is up to the database.
        /// </summary>
        public LogHistoryModel GetSyncHistory(int Id)
        {
            
            return logHistoryDAL.GetAll().Where(s => s.ModuleId == Id && s.ModuleName == "inputinvoice").Select(s => new LogHistoryModel
            {
                Note = s.Note
                , StringParam1 = s.StringParam1
                , StringParam2 = s.StringParam2
                , StringParam3 = s.StringParam3
                , StringParam4 = s.StringParam4
                , StringParam5 = s.StringParam5
                , DateParam1 = s.DateParam1
                , DateParam2 = s.DateParam2
                , DateParam3 = s.DateParam3
                , DateParam4 = s.DateParam4
                , DateParam5 = s.DateParam5
                , NumberParam1 = s.NumberParam1
                , NumberParam2 = s.NumberParam2
                , NumberParam3 = s.NumberParam3
                , NumberParam4 = s.NumberParam4
                , NumberParam5 = s.NumberParam5
            }).FirstOrDefault(); ;
        }

        /// <summary>
        /// Returns an IQueryable, so the query runs only when the caller enumerates it, and the
        /// underlying context must still be alive then. total is the full match count before
        /// paging.
        /// </summary>
        public IQueryable<LogHistoryModel> GetHistoryNoticeAdmin(out int total, int skip = 0, int take = 0, int id = 0)
        {
            // AsNoTracking is applied here, so the log entities are read without change tracking.
            var _logHistories = logHistoryDAL.GetAll().AsNoTracking().Where(e => e.ModuleName == "noticeissued" && e.ModuleId == id);
            var _users = userDAL.GetAll();
            // A left join keeps logs whose ActionBy has no matching user. For those rows UserType
            // becomes 0 and FullName an empty string instead of failing on a null user.
            var dataRaw = ( from logHistory in _logHistories
                            join _user in _users on logHistory.ActionBy equals _user.Id into _users1
                            from _user in _users1.DefaultIfEmpty()
                            select new LogHistoryModel
                            {
                                Id = logHistory.Id
                                , ModuleName = logHistory.ModuleName
                                , ModuleId = logHistory.ModuleId
                                , Action = logHistory.Action
                                , ActionDate = logHistory.ActionDate
                                , ActionBy = logHistory.ActionBy
                                , Note = logHistory.Note
                                , NumberParam1 = logHistory.NumberParam1
                                , NumberParam2 = logHistory.NumberParam2
                                , NumberParam3 = logHistory.NumberParam3
                                , NumberParam4 = logHistory.NumberParam4
                                , NumberParam5 = logHistory.NumberParam5
                                , StringParam1 = logHistory.StringParam1
                                , StringParam2 = logHistory.StringParam2
                                , StringParam3 = logHistory.StringParam3
                                , StringParam4 = logHistory.StringParam4
                                , StringParam5 = logHistory.StringParam5
                                , DateParam1 = logHistory.DateParam1
                                , DateParam2 = logHistory.DateParam2
                                , DateParam3 = logHistory.DateParam3
                                , DateParam4 = logHistory.DateParam4
                                , DateParam5 = logHistory.DateParam5
                                , UserType = _user == null ? 0 : _user.UserType
                                , FullName = _user == null ? string.Empty : _user.FullName
                            });
            // Sorting by Id descending puts the highest Id first. Sorting before Skip and Take
            // gives a stable page order.
            dataRaw = (from logHistory in dataRaw
                      orderby logHistory.Id descending
                      select logHistory);
            // total is counted here, after filtering and before paging, so it counts every match.
            // For example, with 25 matching rows, skip 10 and take 10, total is 25 and the query
            // yields the 11th to 20th rows in descending Id order.
            total = dataRaw.Select(log => log.Id).Count();
            // A skip or take of zero or less is ignored, so the default take of 0 returns every
            // remaining row rather than none.
            if (skip > 0)
            {
                dataRaw = dataRaw.Skip(skip);
            }
            if (take > 0)
            {
                dataRaw = dataRaw.Take(take);
            }
            return dataRaw;
        }
    }
}
