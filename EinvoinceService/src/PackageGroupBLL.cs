/*
 * Reads package groups and the packages offered under them, returning view models for display.
 * Groups are filtered to Active == 1 and sorted by ContractType, then Priority. GetPackageStore
 * also attaches to each group the priced, displayed packages that share its Status value. Both
 * data-access objects are built in the constructor on the base class's DatabaseFactory.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using Library;
using Library.Encryption;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Einvoince.Service
{
    public class PackageGroupBLL : BLLBase
    {
        private IPackageGroupDAL packageGroupDAL;
        private ItblPackageDAL packageDAL;

        /// <summary>
        /// Both data-access objects use the DatabaseFactory set up by the base constructor, which
        /// receives the connection string (empty by default).
        /// </summary>
        public PackageGroupBLL(string connectionString = "")
            : base(connectionString)
        {
            this.packageGroupDAL = new PackageGroupDAL(DatabaseFactory);
            this.packageDAL = new tblPackageDAL(DatabaseFactory);
        }
        /// <summary>
        /// Returns a query rather than a list, so nothing runs until the caller enumerates it, and
        /// callers can add further filters or paging before it runs.
        /// </summary>
        public IQueryable<PackageGroupModel> GetPackageGroup()
        {
            return packageGroupDAL.GetAll().Where(e=>e.Active==1).OrderBy(e => e.ContractType).ThenBy(e=>e.Priority).Select(p => new PackageGroupModel
            {
                ID = p.ID,
                ContractType = p.ContractType,
                PackageGroupName = p.PackageGroupName,
                Status = p.Status,
                Role = p.Role,
                Priority = p.Priority,
                AdminPackage = p.AdminPackage,
                Active = p.Active,
            });
        }
        public List<PackageGroupModel> GetPackageStore()
        {
            var dataPackage = packageGroupDAL.GetMany(e => e.Active == 1);
            // Only packages with a positive price and DisplayStatus 1 are loaded; this one set is
            // then matched against every group.
            var package = packageDAL.GetMany(s => s.Moneys > 0 && s.DisplayStatus == 1);

            // Each group gets the packages whose Status equals the group's Status, so one package
            // appears under every active group with that value, and a group with no matching
            // package gets an empty list; sorting is applied after this projection.
            var listPackge = dataPackage.Select(p => new PackageGroupModel
            {
                ID = p.ID,
                ContractType = p.ContractType,
                PackageGroupName = p.PackageGroupName,
                Status = p.Status,
                Role = p.Role,
                Priority = p.Priority,
                AdminPackage = p.AdminPackage,
                Active = p.Active,
                Package = package.Select(e => new PackageModel()
                {
                    Id = e.Id,
                    CreateBy = e.CreateBy,
                    CreateDate = e.CreateDate,
                    ModifiedBy = e.ModifiedBy,
                    ModifiedDate = e.ModifiedDate,
                    Moneys = e.Moneys,
                    Name = e.Name,
                    Number = e.Number,
                    Unit = e.Unit,
                    Status = e.Status,
                    DisplayStatus = e.DisplayStatus,
                }).Where(e => e.Status == p.Status).ToList()
            }).OrderBy(e => e.ContractType).ThenBy(e => e.Priority).ToList();
            
            return listPackge;
        }
    }
}
