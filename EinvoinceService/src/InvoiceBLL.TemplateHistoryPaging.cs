/*
 * Returns a pageable, filterable query of a customer's template history records, each shaped into
 * an InvoiceSampleHistoryModel with the modifying user's name. Filters on customer, branch and
 * status are applied first. The total is counted before paging is applied. A left join with users
 * then builds the result. The returned query is deferred, but the total count runs when the method
 * is called.
 */
using System;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Data.Entity.Infrastructure;
using Einvoince.DAL.Infrastructure;
namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        public IQueryable<InvoiceSampleHistoryModel> GetListSampleHistoriesWithPaging(out int total, int skip = 0, int take = 0, int customerId = 0, int branchId = 0, int status = 0, bool masterSeeAll = true)
        {
            // Histories whose parent template has Status 3 are always excluded, and a customerId
            // of 0 matches only rows whose CustomerID is 0.
            var queryResult = invoiceSampleHistoryDAL.GetAll()
                                .Where(e => e.tblIvoiceTempt.CustomerID == customerId && e.tblIvoiceTempt.Status != 3);

            // A positive branchId restricts rows to that branch. Otherwise, with masterSeeAll
            // false, only rows without a branch (null or 0) remain, and with it true all branches
            // stay.
            if (branchId > 0)
            {
                queryResult = queryResult.Where(e => e.tblIvoiceTempt.BranchId == branchId);
            }
            else if(!masterSeeAll)
            {
                queryResult = queryResult.Where(e => e.tblIvoiceTempt.BranchId == null || e.tblIvoiceTempt.BranchId == 0);
            }

            if (status > 0) 
            {
                queryResult = queryResult.Where(e => e.Status == status);
            }

            // Ordering is fixed before Skip and Take so pages stay stable, newest Id first.
            queryResult = queryResult.OrderByDescending(e => e.Id);
            // For example, with 45 matches, skip 20 and take 10, total is 45 and rows 21–30 come
            // back. Zero or negative skip or take leaves paging off.
            total = queryResult.Select(e => e.Id).Count();
            if (skip > 0)
            {
                queryResult = queryResult.Skip(skip);
            }
            if (take > 0)
            {
                queryResult = queryResult.Take(take);
            }

            var _modifyUsers = userDAL.GetAll();

            // This is a left join, so histories whose Modify_By matches no user are still returned
            // with an empty ModifiedByName.
            return
                from historySample in queryResult
                join _modifyUser in _modifyUsers on historySample.Modify_By equals _modifyUser.Id into _modifyUserTemp
                from _modifyUser in _modifyUserTemp.DefaultIfEmpty()
                select new InvoiceSampleHistoryModel
                {
                    Id = historySample.Id,
                    AccBank = historySample.AccBank,
                    Address = historySample.Address,
                    Bank = historySample.Bank,
                    BranchAdd = historySample.BranchAdd,
                    BranchName = historySample.BranchName,
                    BranchTaxcode = historySample.BranchTaxcode,
                    Email = historySample.Email,
                    Fax = historySample.Fax,
                    LogoImage = historySample.LogoImage,
                    BackgroundImage = historySample.BackgroundImage,
                    BarCodeImage = historySample.BarCodeImage,
                    Name = historySample.Name,
                    PhoneNumber = historySample.PhoneNumber,
                    Taxcode = historySample.Taxcode,
                    Website = historySample.Website,
                    SampleCode = historySample.tblIvoiceTempt.Symbol,
                    TemptCode = historySample.tblIvoiceTempt.TemptCode,
                    Status = historySample.Status,
                    Invoice_Sample_Id = historySample.Invoice_Sample_Id,
                    Modify_Date = historySample.Modify_Date,
                    ModifiedByName = _modifyUser != null ? _modifyUser.FullName : string.Empty
                };
        }
    }
}
