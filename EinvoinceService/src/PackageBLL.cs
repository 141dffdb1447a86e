/*
 * Manages service packages: inserts and updates tblPackage rows from a PackageModel, and reads
 * them back either alone or joined to tblUser for the creator's full name. A package is deleted
 * only when no contract points at it. All five DAL objects are built in the constructor on the one
 * DatabaseFactory from BLLBase, and each write ends with a call to SaveChanges. The list methods
 * use an inner join on CreateBy = user Id, so a package whose creator is not in the user table is
 * left out of their results. Updates and deletes throw a BusinessException when the Id has no row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service
{
   public class PackageBLL:BLLBase
    {
        private ItblPackageDAL packageDAL;
        private ItblUserDAL userDAL;
        private ItblContractDAL contractDAL;
        private ItblEContractDAL econtractDAL;
        private ItblEContractAgentDAL eContractAgentDAL;
        /// <summary>
        /// Every DAL receives the same DatabaseFactory instance from the base class, so the
        /// contract reads in DeletePackage and the package writes go through one factory.
        /// </summary>
        public PackageBLL(string connectionString = "") : base(connectionString)
        {
            packageDAL = new tblPackageDAL(DatabaseFactory);
            userDAL = new tblUserDAL(DatabaseFactory);
            contractDAL = new tblContractDAL(DatabaseFactory);
            econtractDAL = new tblEContractDAL(DatabaseFactory);
            eContractAgentDAL = new tblEContractAgentDAL(DatabaseFactory);
        }

        public void InsertPackage(PackageModel model)
        {
            // Id is taken from the model as well, together with all other fields.
            var package = new tblPackage();
            package.Id= model.Id;
            package.Name = model.Name;
            package.Number = model.Number;
            package.Moneys = model.Moneys;
            package.Status = model.Status;
            package.CreateBy=model.CreateBy;
            package.CreateDate=model.CreateDate;
            package.ModifiedBy=model.ModifiedBy;
            package.ModifiedDate=model.ModifiedDate;
            package.DisplayStatus = model.DisplayStatus;
            package.Unit = model.Unit;
            packageDAL.Add(package);

            SaveChanges();
        }

        public void UpdatePackage(PackageModel model, int Id)
        {
            // Throws before any change when no package has this Id.
            var package = packageDAL.GetAll().Where(r => r.Id == Id).FirstOrDefault();
            if(package==null) throw new BusinessException("Không tim thấy dữ liệu.");


            package.Name = model.Name;
            package.Number = model.Number;
            package.Moneys = model.Moneys;
            package.Status = model.Status;
            package.CreateBy = model.CreateBy;
            package.CreateDate = model.CreateDate;
            package.ModifiedBy = model.ModifiedBy;
            package.ModifiedDate = model.ModifiedDate;
            package.DisplayStatus = model.DisplayStatus;
            package.Unit = model.Unit;
            packageDAL.Update(package);

            SaveChanges();

        }
        /// <summary>
        /// Lay danh sach package ID
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public PackageModel GetPackageById(int Id)
        {
           // Returns null when no package has this Id. There is no join to users here, so FullName
           // stays unset.
           var package= packageDAL.GetAll().Where(r => r.Id == Id).Select(r => new PackageModel
            {
                Id = r.Id,
                Name = r.Name,
                Number = r.Number,
                Moneys = r.Moneys,
                Status = r.Status,
                CreateBy = r.CreateBy,
                CreateDate = r.CreateDate,
                ModifiedBy = r.ModifiedBy,
                ModifiedDate = r.ModifiedDate,
                DisplayStatus = r.DisplayStatus,
                Unit = r.Unit
            }).FirstOrDefault();
            return package;
        }
        /// <summary>
        /// Lay danh sach package theo status
        /// </summary>
        /// <param name="Status"></param>
        /// <returns></returns>
        public List<PackageModel> GetListBystatus(int Status)
        {
            // Keeps only packages with the given Status and DisplayStatus equal to 1; packages
            // with the same Status but another DisplayStatus are skipped.
            var Package = packageDAL.GetAll().Where(e => e.Status == Status && e.DisplayStatus ==1);
            var List = userDAL.GetAll();
            // Inner join: a package whose CreateBy matches no user Id is dropped. For example, a
            // package created by user 7 appears only if a tblUser row with Id 7 exists.
            // DisplayStatus is not copied into the result.
            var query = Package.Join(List,
                package => package.CreateBy,
                user => user.Id,
                (package, user) => new PackageModel
                {
                    Id = package.Id,
                    Name = package.Name,
                    Number = package.Number,
                    Moneys = package.Moneys,
                    Status = package.Status,
                    CreateBy = package.CreateBy,
                    CreateDate = package.CreateDate,
                    ModifiedBy = package.ModifiedBy,
                    ModifiedDate = package.ModifiedDate,
                    FullName = user.FullName,
                    Unit = package.Unit
                });
            return query.ToList();
        }
        public List<PackageModel> GetListByStatusAndName(int Status, string Name="")
        {
            // Unlike GetListBystatus, DisplayStatus is not filtered here. With the default empty
            // Name, the Contains test matches any name, so the call returns the packages of that
            // Status that have a matching creator.
            var Package = packageDAL.GetAll().Where(e => e.Status== Status && e.Name.Contains(Name));
            var List = userDAL.GetAll();           
                      // Unit and DisplayStatus are not set in this projection, so they keep
                      // PackageModel's defaults.
                      var query = Package.Join(List,
                            package => package.CreateBy,
                            user => user.Id,
                            (package, user) => new PackageModel {
                                Id = package.Id,
                                Name = package.Name,
                                Number = package.Number,
                                Moneys = package.Moneys,
                                Status = package.Status,
                                CreateBy = package.CreateBy,
                                CreateDate = package.CreateDate,
                                ModifiedBy = package.ModifiedBy,
                                ModifiedDate = package.ModifiedDate,
                                FullName = user.FullName,
                                
                            });
            return query.ToList();
        }
        /// <summary>
        /// Lay danh sach package: all status
        /// </summary>
        /// <returns></returns>
        public List<PackageModel> GetListByAllstatus()
        {
            // No filter on Status or DisplayStatus. This is the only list method here that copies
            // DisplayStatus into its result.
            var package = packageDAL.GetAll();
            var List = userDAL.GetAll();
            var query = package.Join(List,
                        pack => pack.CreateBy,
                        user => user.Id,
                        (pack, user) => new PackageModel
                        {
                            Id = pack.Id,
                            Name = pack.Name,
                            Number = pack.Number,
                            Moneys = pack.Moneys,
                            Status = pack.Status,
                            CreateBy = pack.CreateBy,
                            CreateDate = pack.CreateDate,
                            ModifiedBy = pack.ModifiedBy,
                            ModifiedDate = pack.ModifiedDate,
                            FullName = user.FullName,
                            DisplayStatus=pack.DisplayStatus,
                            Unit = pack.Unit
                        });
            return query.ToList();
        }

        /// <summary>
        /// The default id of 0 leads to the not-found BusinessException unless a package with Id 0
        /// exists.
        /// </summary>
        public void DeletePackage(int id = 0)
        {
            // GetById may return null. The two contract queries are only built here and are run
            // later by the Any calls, after the null check.
            var package = packageDAL.GetById(id);
            var listcontract = contractDAL.GetAll().Where(e => e.PackageId == id);
            var listcontractNew = econtractDAL.GetAll().Where(e => e.PackageId==id);
            if (package == null)
            {
                throw new BusinessException("Không tìm thấy thông tin gói dịch vụ");
            }
            // A package referenced by any row in either the contract table or the e-contract table
            // cannot be deleted, so a package used only by an e-contract is still blocked.
            if (listcontract.Any() || listcontractNew.Any())
            {
                throw new BusinessException("Gói dịch vụ đang được sử dụng");
            }
            // Deletes by a predicate on Id, then saves.
            packageDAL.Delete(e => e.Id == id);
            SaveChanges();
        }
    }
}
