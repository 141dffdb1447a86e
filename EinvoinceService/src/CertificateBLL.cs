/*
 * Manages digital signing certificates of two kinds: those owned by a customer (optionally tied to
 * a branch) in tblSignCer, and those owned by an agency in tblSignCerAgency. Read methods build
 * IQueryable filters from SignCerDAL or SignCerAgencyDAL and sometimes join customer, agency or
 * branch rows to add names and tax codes. They either return the query for the caller to page
 * further, or count, page and materialize it here. Write methods look a row up, throw a
 * BusinessException when it is missing or already exists, set Status, ModifiedBy and ModifiedDate,
 * queue the change through a DAL and then call the base SaveChanges. Status is a plain integer,
 * and the values 1 through 7 steer the filters and transitions below.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Einvoince.Service
{
    /// <summary>
    /// DatabaseFactory, Now, mapper, SaveChanges and CatchError all come from BLLBase, so every
    /// method depends on that base being built first by the constructor chain.
    /// </summary>
    public class CertificateBLL : BLLBase
    {
        /// <summary>
        /// All six DAL objects are built over the same base DatabaseFactory. A method can therefore
        /// queue Add, Update or Delete through one of them and finish with a single base
        /// SaveChanges call.
        /// </summary>
        private ItblSignCerDAL SignCerDAL;
        private ItblSignCerAgencyDAL SignCerAgencyDAL;
        private ItblCustomerDAL CustomerDAL;
        private ItblAgencyDAL AgencyDAL;
        private ItblBranchDAL BranchDAL;
        private ItblUserDAL userDAL;
        /// <summary>
        /// The connection string goes straight to BLLBase before any DAL is built, because the DAL
        /// constructors read the DatabaseFactory that the base prepares.
        /// </summary>
        public CertificateBLL(string connectionString = "") : base(connectionString)
        {
            this.SignCerDAL = new tblSignCerDAL(DatabaseFactory);
            this.SignCerAgencyDAL = new tblSignCerAgencyDAL(DatabaseFactory);
            this.CustomerDAL = new tblCustomerDAL(DatabaseFactory);
            this.AgencyDAL = new tblAgencyDAL(DatabaseFactory);
            this.BranchDAL = new tblBranchDAL(DatabaseFactory);
            this.userDAL = new tblUserDAL(DatabaseFactory);
        }
        /// <summary>
        /// Returns a deferred query rather than a list, so the caller can add more Where, paging or
        /// Count before anything runs against the database.
        /// </summary>
        public IQueryable<CertificateModel> GetCertificates(int CustomerId, int branchId = 0, bool GetMainCer = false)
        {
            var lstModel = SignCerDAL.GetAll().Where(e => e.CustomerId == CustomerId);
            // Worked cases: branchId 5 with GetMainCer true keeps rows with BranchId 5, 0 or null.
            // branchId 5 with GetMainCer false keeps only BranchId 5. branchId 0 skips both
            // filters and returns every certificate of the customer, whatever GetMainCer is.
            if (branchId > 0 & GetMainCer)
                lstModel = lstModel.Where(e => e.BranchId == branchId || e.BranchId == 0 || e.BranchId == null);//get all maincer and agency branch cers
            else if (branchId > 0)
                lstModel = lstModel.Where(e => e.BranchId == branchId);//only get agency branch cer
            // This projection does not set IssuerName, IssuedType or IsExpiredCert, so callers of
            // this method see those properties at their defaults.
            return lstModel.Select(e => new CertificateModel
            {
                Id = e.Id,
                BranchId = e.BranchId,
                Certificate = e.Certificate,
                CustomerId = e.CustomerId,
                OwnerName = e.OwnerName,
                Status = e.Status,
                SignTypeName = e.SignTypeName,
                SerialNumber = e.SerialNumber,
                IssuedDate = e.IssuedDate,
                ExpireDate = e.ExpireDate,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Access_token = e.Access_token,
                Password = e.Password,
                SignUsers = e.SignUsers
            });
        }


        /// <summary>
        /// Unlike GetCertificates, this method materializes the rows and maps them with the base
        /// AutoMapper-style mapper. branchId 0 means all branches, with no main-certificate option.
        /// </summary>
        public List<CertificateModel> GetListCertificate(int CustomerId, int branchId = 0, bool isActive = true)
        {
            var lstModel = SignCerDAL.GetAll().Where(e => e.CustomerId == CustomerId);
            if (branchId > 0)
                lstModel = lstModel.Where(e => e.BranchId == branchId);

            if (isActive)
            {
                // With isActive true, only rows with Status 1 whose ExpireDate lies after the base
                // class Now value survive. For example, a Status 1 row that expired yesterday is
                // dropped, and so is a Status 5 row that is still valid.
                lstModel = lstModel.Where(c => c.ExpireDate > Now && c.Status==1);
            }
            // The query runs here, so the mapping below works on in-memory tblSignCer entities
            // rather than being translated to SQL.
            var allCers = lstModel.ToList();
            
            return mapper.Map<List<tblSignCer>, List<CertificateModel>>(allCers);

        }
        /// <summary>
        /// Looks up one certificate by customer and exact serial number, applying the same branch
        /// and main-certificate rules as GetCertificates. With no OrderBy, which of several
        /// matching rows FirstOrDefault returns is left to the database.
        /// </summary>
        public CertificateModel GetCertificate(int CustomerId, int branchId = 0, string SerialNumber = "", bool IsHSM = false, bool GetMainCer = false)
        {
            var lstModel = SignCerDAL.GetAll().Where(e => e.CustomerId == CustomerId && e.SerialNumber == SerialNumber);
            if (branchId > 0 & GetMainCer)
                lstModel = lstModel.Where(e => e.BranchId == branchId || e.BranchId == 0 || e.BranchId == null);//get all maincer and agency branch cers
            else if (branchId > 0)
                lstModel = lstModel.Where(e => e.BranchId == branchId);//only get agency branch cer
            var cer = lstModel.FirstOrDefault();
            return mapper.Map<tblSignCer, CertificateModel>(cer);
        }

        /// <summary>
        /// Loads one certificate by Id, with a left join to the customer so the row is still
        /// returned when its CustomerId has no customer record.
        /// </summary>
        public CertificateModel GetCertificate(int Id)
        {
            var lstModel = SignCerDAL.GetAll().Where(e => e.Id == Id);
            var customers = CustomerDAL.GetAll();

            var result = (from signCer in lstModel
                          join _customer in customers on signCer.CustomerId equals _customer.Id into _customers
                          from _customer in _customers.DefaultIfEmpty()
                          select new CertificateModel
                          {
                              // IsExpiredCert compares ExpireDate with DateTime.Now inside the
                              // query, not with the base Now value. Name and TaxCode fall back to
                              // empty strings when the left join produced no customer.
                              Id = signCer.Id,
                              BranchId = signCer.BranchId,
                              Certificate = signCer.Certificate,
                              CustomerId = signCer.CustomerId,
                              OwnerName = signCer.OwnerName,
                              Status = signCer.Status,
                              SignTypeName = signCer.SignTypeName,
                              SerialNumber = signCer.SerialNumber,
                              IssuedDate = signCer.IssuedDate,
                              ExpireDate = signCer.ExpireDate,
                              CreateBy = signCer.CreateBy,
                              CreateDate = signCer.CreateDate,
                              ModifiedBy = signCer.ModifiedBy,
                              ModifiedDate = signCer.ModifiedDate,
                              Access_token = signCer.Access_token,
                              Password = signCer.Password,
                              SignUsers = signCer.SignUsers,
                              IssuerName = signCer.IssuerName,
                              IssuedType = signCer.IssuedType,
                              IsExpiredCert = signCer.ExpireDate < DateTime.Now,
                              Name = _customer != null ? _customer.Name : string.Empty,
                              TaxCode = _customer != null ? _customer.Taxcode : string.Empty
                          }).FirstOrDefault();
            return result;
        }
        /// <summary>
        /// Lists agency certificates with the agency tax code and company name for one page. An
        /// empty Taxcode means no tax-code filter.
        /// </summary>
        public List<AppCerModel> GetCertificateByTaxCode(int page, int pagesize, out int total, string Taxcode)
        {
            var lstModel = SignCerAgencyDAL.GetAll();
            var agencys = AgencyDAL.GetAll();
            if (!string.IsNullOrEmpty(Taxcode))
                agencys = agencys.Where(e => e.Taxcode == Taxcode);

            // This is an inner join, so an agency certificate whose AgencyId matches no remaining
            // agency row is left out of both the total and the page.
            var lstModelResult = lstModel
                    .Join(
                        agencys
                        , cer => cer.AgencyId
                        , agency => agency.Id
                        , (cer, agency) => new AppCerModel
                        {
                            Id = cer.Id,
                            SerialNumber = cer.SerialNumber,
                            Taxcode = agency.Taxcode,
                            CompanyName = agency.CompanyName
                        });
            // total is counted before paging so the caller can work out the page count. For
            // example, page 3 with pagesize 20 skips 40 rows ordered by Id and takes the next 20.
            total = lstModelResult.Count();
            lstModelResult = lstModelResult.OrderBy(e => e.Id)
                .Skip((page - 1) * pagesize)
                .Take(pagesize);

            return lstModelResult.ToList();
        }

        /// <summary>
        /// Inserts a customer certificate or re-saves an existing one, depending on the row found
        /// and its status, then returns the row Id. It also writes the saved Status back into
        /// model.Status.
        /// </summary>
        public int UpdateCerificate(CertificateModel model, int CustomerId, int UserId, int BranchId)
        {
            // The match is on serial number or Id, combined with the same SignTypeName. The same
            // serial under another sign type therefore counts as a different certificate, and no
            // CustomerId condition is part of the lookup.
            var cer = SignCerDAL.GetAll().FirstOrDefault(e => (e.SerialNumber == model.SerialNumber || e.Id == model.Id) && e.SignTypeName == model.SignTypeName);
            if (cer == null)
            {
                // A new row always starts at Status 1 with CreateBy and CreateDate set.
                // Access_token is written only on this insert path.
                cer = new tblSignCer();
                cer.BranchId = BranchId;
                cer.Certificate = model.Certificate;
                cer.CustomerId = CustomerId;
                cer.OwnerName = model.OwnerName;
                cer.SignTypeName = model.SignTypeName;
                cer.SerialNumber = model.SerialNumber;
                cer.IssuedDate = model.IssuedDate;
                cer.ExpireDate = model.ExpireDate;
                cer.CreateBy = UserId;
                cer.CreateDate = Now;
                cer.Status = 1;
                cer.Access_token = model.Access_token;
                cer.Password = model.Password;
                cer.IssuerName = model.IssuerName;
                SignCerDAL.Add(cer);
            }
            else if (cer != null && cer.Status == 4)//certificate cancel send approve again
            {
                // This branch is reached when the stored row has Status 4, and it takes
                // model.Status as given. It is tested before the model.Status 6 branch, so a
                // Status 4 row sent with Status 6 is handled here.
                cer.BranchId = BranchId;
                cer.Certificate = model.Certificate;
                cer.CustomerId = CustomerId;
                cer.OwnerName = model.OwnerName;
                cer.SignTypeName = model.SignTypeName;
                cer.SerialNumber = model.SerialNumber;
                cer.IssuedDate = model.IssuedDate;
                cer.ExpireDate = model.ExpireDate;
                cer.ModifiedBy = UserId;
                cer.ModifiedDate = Now;
                cer.Status = model.Status;
                cer.Password = model.Password;
                cer.IssuerName = model.IssuerName;
                SignCerDAL.Update(cer);
            }
            else if (cer != null && model.Status == 6)//upadte status active by ra: aprove cers
            {
                // Reached when the stored row is not Status 4 but the incoming model carries
                // Status 6. It overwrites the same fields as the branch above, including the
                // owning customer and branch.
                cer.BranchId = BranchId;
                cer.Certificate = model.Certificate;
                cer.CustomerId = CustomerId;
                cer.OwnerName = model.OwnerName;
                cer.SignTypeName = model.SignTypeName;
                cer.SerialNumber = model.SerialNumber;
                cer.IssuedDate = model.IssuedDate;
                cer.ExpireDate = model.ExpireDate;
                cer.ModifiedBy = UserId;
                cer.ModifiedDate = Now;
                cer.Status = model.Status;
                cer.Password = model.Password;
                cer.IssuerName = model.IssuerName;
                SignCerDAL.Update(cer);
            }
            else if (cer != null)
            {
                // Any other existing match, for example a stored Status 1 row re-sent with Status
                // 1, is rejected as a duplicate before anything is saved.
                throw new BusinessException("Chứng thư số đã tồn tại");
            }
            // SaveChanges runs before Status and Id are read back, so for an inserted row they are
            // taken from the entity after the save.
            SaveChanges();
            model.Status = cer.Status;
            return (int)cer.Id;
        }
        /// <summary>
        /// updat trang thai
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="CustomerId"></param>
        /// <param name="BranchId"></param>
        /// <param name="UserId"></param>
        public void UpdateCertificateStatus(int Id, int CustomerId, int BranchId, int UserId, int Status)
        {
            // Setting a status requires the certificate to belong to CustomerId. A positive
            // BranchId also requires that exact branch, while BranchId 0 accepts any branch of the
            // customer.
            var lstModel = SignCerDAL.GetAll().Where(e => e.Id == Id && e.CustomerId == CustomerId);
            if (BranchId > 0)
                lstModel = lstModel.Where(e => e.BranchId == BranchId);
            tblSignCer cer = lstModel.FirstOrDefault();
            if (cer == null)

            { throw new BusinessException("Không tìm thấy chứng thư số"); }
            cer.Status = Status;
            cer.ModifiedBy = UserId;
            cer.ModifiedDate = Now;
            SignCerDAL.Update(cer);
            SaveChanges();
        }

        /// <summary>
        /// Activates (Status 1) and deactivates (Status 5) customer certificates in bulk. Only rows
        /// of customerId whose current status is already 1 or 5 are touched; ids that do not
        /// qualify are skipped silently.
        /// </summary>
        public void ActivationCerts(int[] activeIds = null, int[] deactiveIds = null, int customerId = 0, int userId = 0)
        {
            int[] statusActive = new int[] { 1, 5 };
            // Null arrays become empty so the Contains calls in the query below can still be
            // translated and run.
            activeIds = activeIds ?? new int[0];
            deactiveIds = deactiveIds ?? new int[0];
            // lstModel stays a deferred query, so each FirstOrDefault below runs a fresh database
            // lookup and sees changes saved by earlier iterations.
            var lstModel = SignCerDAL.GetAll().Where(e => (activeIds.Contains((int)e.Id) || deactiveIds.Contains((int)e.Id)) && e.CustomerId == customerId && statusActive.Contains(e.Status));
            // If no id qualifies, nothing is saved and the method returns without error.
            if (lstModel.Any())
            {
                if (activeIds != null && activeIds.Length > 0)
                {
                    foreach (var id in activeIds)
                    {
                        // An id present in both arrays is first set to 1 and saved. Because status
                        // 1 still passes the 1-or-5 filter, the deactivation loop finds it again
                        // and sets it to 5, so deactivation wins.
                        var cer = lstModel.FirstOrDefault(e => e.Id == id);
                        if (cer != null)
                        {
                            cer.Status = 1;
                            cer.ModifiedBy = userId;
                            cer.ModifiedDate = Now;
                            SignCerDAL.Update(cer);
                            // Each certificate is saved on its own, so a failure partway leaves
                            // the earlier ids already changed.
                            SaveChanges();
                        }
                    }
                }

                if (deactiveIds != null && deactiveIds.Length > 0)
                {
                    foreach (var id in deactiveIds)
                    {
                        var cer = lstModel.FirstOrDefault(e => e.Id == id);
                        if (cer != null)
                        {
                            cer.Status = 5;
                            cer.ModifiedBy = userId;
                            cer.ModifiedDate = Now;
                            SignCerDAL.Update(cer);
                            SaveChanges();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same two-pass logic as ActivationCerts, but scoped by AgencyId on the agency certificate
        /// table. It also saves after each row, and an id in both arrays ends at Status 5.
        /// </summary>
        public void ActivationCertsAgency(int[] activeIds = null, int[] deactiveIds = null, int agencyId = 0, int userId = 0)
        {
            int[] statusActive = new int[] { 1, 5 };
            activeIds = activeIds ?? new int[0];
            deactiveIds = deactiveIds ?? new int[0];
            var lstModel = SignCerAgencyDAL.GetAll().Where(e => (activeIds.Contains((int)e.Id) || deactiveIds.Contains((int)e.Id)) && e.AgencyId == agencyId && statusActive.Contains(e.Status));
            if (lstModel.Any())
            {
                if (activeIds != null && activeIds.Length > 0)
                {
                    foreach (var id in activeIds)
                    {
                        var cer = lstModel.FirstOrDefault(e => e.Id == id);
                        if (cer != null)
                        {
                            cer.Status = 1;
                            cer.ModifiedBy = userId;
                            cer.ModifiedDate = Now;
                            SignCerAgencyDAL.Update(cer);
                            SaveChanges();
                        }
                    }
                }

                if (deactiveIds != null && deactiveIds.Length > 0)
                {
                    foreach (var id in deactiveIds)
                    {
                        var cer = lstModel.FirstOrDefault(e => e.Id == id);
                        if (cer != null)
                        {
                            cer.Status = 5;
                            cer.ModifiedBy = userId;
                            cer.ModifiedDate = Now;
                            SignCerAgencyDAL.Update(cer);
                            SaveChanges();
                        }
                    }
                }
            }
        }

        #region agency
        /// <summary>
        /// Returns a deferred query of one agency's certificates. id 0 means all of them, and a
        /// positive id narrows the result to that single row.
        /// </summary>
        public IQueryable<CertificateModel> GetAgencyCer(int agencyId, int id = 0)
        {
            var lstModel = SignCerAgencyDAL.GetAll().Where(e => e.AgencyId == agencyId);
            if (id > 0)
                lstModel = lstModel.Where(e => e.Id == id);
            return lstModel.Select(e => new CertificateModel
            {
                Id = e.Id,
                AgencyId = e.AgencyId,
                Certificate = e.Certificate,
                OwnerName = e.OwnerName,
                Status = e.Status,
                SignTypeName = e.SignTypeName,
                SerialNumber = e.SerialNumber,
                IssuedDate = e.IssuedDate,
                ExpireDate = e.ExpireDate,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Access_token = e.Access_token,
                Password = e.Password
            });
        }

        /// <summary>
        /// Lists agency certificates with agency name and tax code for one page, optionally
        /// filtered by tax code and by an exact positive status.
        /// </summary>
        public List<CertificateModel> GetListAgencyCer(int page, int pagesize, out int total, string Taxcode, int status = 0)
        {
            var lstModel = SignCerAgencyDAL.GetAll();
            var agencys = AgencyDAL.GetAll();
            if (!string.IsNullOrWhiteSpace(Taxcode))
            {
                // The test is whether the given Taxcode string contains the agency's tax code. An
                // input such as "0101,0202" therefore matches agencies with tax code 0101 and
                // 0202, as well as any agency whose code appears inside the input.
                int[] agencyIds = AgencyDAL.GetAll().Where(e => Taxcode.Contains(e.Taxcode)).Select(e => e.Id).ToArray();
                // A certificate with a null AgencyId is compared as 0, so it is kept only if some
                // matched agency has Id 0.
                lstModel = lstModel.Where(e => agencyIds.Contains(e.AgencyId ?? 0));
            }
            if (status > 0)
                lstModel = lstModel.Where(e => e.Status == status);
            // All agencies are loaded into memory, because the join below runs after the page has
            // been materialized.
            var angencyList = agencys.ToList();
            // total counts certificates before paging and before the agency join. A certificate
            // whose agency no longer exists is counted but then drops out of the page the inner
            // join builds.
            total = lstModel.Count();
            lstModel = lstModel.OrderByDescending(e => e.ExpireDate)
                .Skip((page - 1) * pagesize)
                .Take(pagesize);
            // Paging is done in the database ordered by ExpireDate descending. For example, page 2
            // with pagesize 10 takes rows 11 to 20, and only then is each row joined in memory to
            // its agency for Name and TaxCode.
            var lstModelResult = lstModel
                .Select(e => new CertificateModel
                {
                    Id = e.Id,
                    AgencyId = e.AgencyId,
                    Certificate = e.Certificate,
                    OwnerName = e.OwnerName,
                    Status = e.Status,
                    SignTypeName = e.SignTypeName,
                    SerialNumber = e.SerialNumber,
                    IssuedDate = e.IssuedDate,
                    ExpireDate = e.ExpireDate,
                    CreateBy = e.CreateBy,
                    CreateDate = e.CreateDate,
                    ModifiedBy = e.ModifiedBy,
                    ModifiedDate = e.ModifiedDate,
                    Access_token = e.Access_token,
                    Password = e.Password
                })
                .ToList()
                .Join(
                    angencyList
                    , cer => cer.AgencyId
                    , agency => agency.Id
                    , (cer, agency) => new CertificateModel
                    {
                        Id = cer.Id,
                        AgencyId = cer.AgencyId,
                        Certificate = cer.Certificate,
                        OwnerName = cer.OwnerName,
                        Status = cer.Status,
                        SignTypeName = cer.SignTypeName,
                        SerialNumber = cer.SerialNumber,
                        IssuedDate = cer.IssuedDate,
                        ExpireDate = cer.ExpireDate,
                        CreateBy = cer.CreateBy,
                        CreateDate = cer.CreateDate,
                        ModifiedBy = cer.ModifiedBy,
                        ModifiedDate = cer.ModifiedDate,
                        Access_token = cer.Access_token,
                        Password = cer.Password,

                        Name = agency.Name,
                        TaxCode = agency.Taxcode
                    }).ToList();
            return lstModelResult;
        }

        /// <summary>
        /// Adds or re-saves a certificate for one agency and returns a status code. It returns 1
        /// after an insert, 3 after re-sending a Status 4 row, and 0 after the model.Status 6 path.
        /// </summary>
        public int UpdateAgencyCerificate(CertificateModel model, int AgencyId, int UserId)
        {
            int result = 0;
            // Unlike the customer version, this lookup is limited to the given AgencyId, on top of
            // matching serial or Id and SignTypeName.
            var cer = SignCerAgencyDAL.GetAll().FirstOrDefault(e => (e.SerialNumber == model.SerialNumber || e.Id == model.Id) && e.AgencyId == AgencyId && e.SignTypeName == model.SignTypeName);
            if (cer == null)
            {
                cer = new tblSignCerAgency();
                cer.AgencyId = AgencyId;
                cer.Certificate = model.Certificate;
                cer.OwnerName = model.OwnerName;
                cer.SignTypeName = model.SignTypeName;
                cer.SerialNumber = model.SerialNumber;
                cer.IssuedDate = model.IssuedDate;
                cer.ExpireDate = model.ExpireDate;
                cer.Access_token = model.Access_token;
                cer.CreateBy = UserId;
                cer.CreateDate = Now;
                cer.Password = model.Password;
                cer.Status = 1;// waiting
                SignCerAgencyDAL.Add(cer);
                // result is taken from the entity before SaveChanges, since here it only reports
                // the status that was just assigned.
                result = cer.Status;

            }
            else if (cer != null && cer.Status == 4)//certificate cancel send approve again
            {
                cer.Certificate = model.Certificate;
                cer.AgencyId = AgencyId;
                cer.OwnerName = model.OwnerName;
                cer.SignTypeName = model.SignTypeName;
                cer.SerialNumber = model.SerialNumber;
                cer.IssuedDate = model.IssuedDate;
                cer.ExpireDate = model.ExpireDate;
                cer.Access_token = model.Access_token;
                cer.ModifiedBy = UserId;
                cer.ModifiedDate = Now;
                // A re-sent Status 4 row is always moved to 3, whatever model.Status holds.
                cer.Status = 3;
                cer.Password = model.Password;
                SignCerAgencyDAL.Update(cer);
                result = cer.Status;
            }
            else if (cer != null && model.Status == 6)//upadte status active by ra: aprove cers
            {
                // This path changes only status, password and audit fields. The certificate data
                // in the model is ignored and result stays 0.
                cer.Status = model.Status;
                cer.Password = model.Password;
                cer.ModifiedBy = UserId;
                cer.ModifiedDate = Now;
                SignCerAgencyDAL.Update(cer);
            }
            else if (cer != null)
            {
                throw new BusinessException("Chứng thư số đã tồn tại");
            }
            SaveChanges();
            // Duplicates throw before SaveChanges, so nothing is written on that path.
            return result;
        }

        public void UpdateAgencyCertificateStatus(long Id, int AgencyId, int UserId, int Status)
        {
            // Requiring the AgencyId match stops one agency from changing another agency's
            // certificate by Id.
            var lstModel = SignCerAgencyDAL.GetAll().Where(e => e.Id == Id && e.AgencyId == AgencyId);
            
            tblSignCerAgency cer = lstModel.FirstOrDefault();
            if (cer == null)

            { throw new BusinessException("Không tìm thấy chứng thư số"); }
            cer.Status = Status;
            cer.ModifiedBy = UserId;
            cer.ModifiedDate = Now;
            SignCerAgencyDAL.Update(cer);
            SaveChanges();
        }

        /// <summary>
        /// Ownership is checked against AgencyId first, then the delete is issued by Id alone
        /// through the DAL's predicate delete, and it is committed by SaveChanges.
        /// </summary>
        public void DeleteAgencyCer(long Id, int AgencyId)
        {
            var lstModel = SignCerAgencyDAL.GetAll().Where(e => e.Id == Id && e.AgencyId == AgencyId);
            tblSignCerAgency cer = lstModel.FirstOrDefault();
            if (cer == null)
            { throw new BusinessException("Không tìm thấy chứng thư số cần xóa"); }

            SignCerAgencyDAL.Delete(e => e.Id == Id);
            SaveChanges();
        }

        /// <summary>
        /// List-based bulk toggle for agency certificates. Unlike ActivationCertsAgency, it loads
        /// the candidate rows once and applies stricter per-direction rules.
        /// </summary>
        public void ActDeactAgencyCers(List<int> actIds, List<int> deactIds, int AgencyId, int UserId)
        {
            actIds = actIds ?? new List<int>();
            deactIds = deactIds ?? new List<int>();
            // ToList brings the rows into memory once. The loops below then search this list, and
            // status changes made in the first loop are visible to the second.
            List<tblSignCerAgency> model = SignCerAgencyDAL.GetAll().Where(e => (actIds.Contains((int)e.Id) || deactIds.Contains((int)e.Id)) && e.AgencyId == AgencyId).ToList();
            if (actIds != null && actIds.Count > 0)
            {
                foreach (var id in actIds)
                {
                    if (id > 0)
                    {
                        // Activation applies only to rows currently at Status 5, and ids of 0 or
                        // less are ignored.
                        var cer = model.FirstOrDefault(e => e.Id == id && e.Status == 5);
                        if (cer != null)
                        {
                            cer.Status = 1;
                            cer.ModifiedBy = UserId;
                            cer.ModifiedDate = Now;
                            SignCerAgencyDAL.Update(cer);
                            SaveChanges();
                        }
                    }
                }
            }
            if (deactIds != null && deactIds.Count > 0)
            {
                foreach (var id in deactIds)
                {
                    if (id > 0)
                    {
                        // Deactivation applies only to rows currently at Status 1. An id in both
                        // lists is first moved from 5 to 1 above, and then from 1 to 5 here.
                        var cer = model.FirstOrDefault(e => e.Id == id && e.Status == 1);
                        if (cer != null)
                        {
                            cer.Status = 5;
                            cer.ModifiedBy = UserId;
                            cer.ModifiedDate = Now;
                            SignCerAgencyDAL.Update(cer);
                            SaveChanges();
                        }
                    }
                }
            }
        }
        #endregion
        #region hsm
        /// <summary>
        /// Changes a certificate password after checking the old one, for either a customer
        /// certificate or, when IsCustomerCer is false, an agency certificate. Either way the row
        /// is reset to Status 1 and saved once at the end.
        /// </summary>
        public void UpdateHSMPassword(CertificateModel model, int UserId, string OldPassword, string Password, bool IsCustomerCer = true)
        {
            if (IsCustomerCer)
            {
                // The customer row must match the model's Id and CustomerId, and also BranchId
                // when that is positive.
                var lstModel = SignCerDAL.GetAll().Where(e => e.Id == model.Id && e.CustomerId == model.CustomerId);
                if (model.BranchId > 0)
                    lstModel = lstModel.Where(e => e.BranchId == model.BranchId);
                tblSignCer cer = lstModel.FirstOrDefault();
                if (cer == null)
                { throw new BusinessException("Không tìm thấy chứng thư số"); }
                // Stored passwords are Encrypt.EnCodeMD5 of the password followed by the serial
                // number. For example, old password "abc" with serial "01F" is checked by hashing
                // "abc01F", so the same password yields a different stored value for each serial.
                if (cer.Password != Encrypt.EnCodeMD5(OldPassword + cer.SerialNumber))
                { throw new BusinessException("Mật khẩu cũ không đúng"); }
                cer.Password = Encrypt.EnCodeMD5(Password + cer.SerialNumber);
                cer.Status = 1;
                cer.ModifiedBy = UserId;
                cer.ModifiedDate = Now;
                SignCerDAL.Update(cer);
            }
            else
            {
                // The agency path matches on Id and AgencyId only; there is no branch filter here.
                var lstModel = SignCerAgencyDAL.GetAll().Where(e => e.Id == model.Id && e.AgencyId == model.AgencyId);
                tblSignCerAgency cer = lstModel.FirstOrDefault();
                if (cer == null)
                { throw new BusinessException("Không tìm thấy chứng thư số"); }
                if (cer.Password != Encrypt.EnCodeMD5(OldPassword + cer.SerialNumber))
                { throw new BusinessException("Mật khẩu cũ không đúng"); }
                cer.Password = Encrypt.EnCodeMD5(Password + cer.SerialNumber);
                cer.Status = 1;
                cer.ModifiedBy = UserId;
                cer.ModifiedDate = Now;
                SignCerAgencyDAL.Update(cer);
            }
            SaveChanges();
        }

        #endregion
        /// <summary>
        /// Lists customer certificates for an admin view with customer tax code and name, skipping
        /// Status 2. A positive status narrows the list to that one value.
        /// </summary>
        public List<AppCerModel> GetCerApp(int page, int pagesize, out int total, string taxcode, int status)
        {

            List<AppCerModel> lstModelResult = new List<AppCerModel>();
            var customers = CustomerDAL.GetAll();
            if (!string.IsNullOrEmpty(taxcode))
                customers = customers.Where(e => e.Taxcode == taxcode);
            // Status 2 rows are never listed, even when status 2 is asked for, because the two
            // conditions cannot both hold.
            var signcers = SignCerDAL.GetAll().Where(e => e.Status != 2);
            if (status > 0)
                signcers = signcers.Where(e => e.Status == status);

            signcers.OrderByDescending(e => e.CreateDate);
            // total is counted on the certificate query before the customer join and tax-code
            // filter are applied.
            total = signcers.Count();
            var lstModel = signcers.Join(
                        customers
                        , cer => cer.CustomerId
                        , cus => cus.Id
                        , (cer, cus) => new AppCerModel
                        {
                            Id = cer.Id,
                            SerialNumber = cer.SerialNumber,
                            Certificate = cer.Certificate,
                            IssuedDate = cer.IssuedDate,
                            ExpireDate = cer.ExpireDate,
                            OwnerName = cer.OwnerName,
                            SignTypeName = cer.SignTypeName,
                            Status = cer.Status,
                            CustomerId = cer.CustomerId,
                            CreateBy = cer.CreateBy,
                            CreateDate = cer.CreateDate,
                            ModifiedBy = cer.ModifiedBy,
                            ModifiedDate = cer.ModifiedDate,
                            BranchId = cer.BranchId,
                            Taxcode = cus.Taxcode,
                            Name = cus.Name
                        });
            // Pages by Id ascending. For example, page 1 with pagesize 50 returns the first 50
            // joined rows.
            lstModel = lstModel.OrderBy(e => e.Id)
                .Skip((page - 1) * pagesize)
                .Take(pagesize);
            lstModelResult = lstModel.ToList();
            // When a row on the page has a branch, the branch's tax code replaces the customer tax
            // code for that row. lstModel is a deferred query, so these checks run it against the
            // database again.
            if (lstModel.Any(e => e.BranchId > 0))//update taxcode with branch taxcode, in case is different from customer taxcode
            {
                int?[] branchIds = lstModel.Where(e => e.BranchId > 0).Select(e => e.BranchId).Distinct().ToArray();
                List<tblBranch> branchs = BranchDAL.GetAll().Where(e => branchIds.Contains(e.Id)).ToList();
                // The lambda assigns Taxcode on each item of lstModelResult. The ToList call is
                // what forces it to run, and the list it returns is not used.
                lstModelResult.Select(e =>
                {
                    var branch = branchs.FirstOrDefault(b => b.Id == e.BranchId);
                    if (branch != null)
                    {
                        e.Taxcode = branch.Taxcode;
                    }

                    return e;
                }).ToList();
            }
            return lstModelResult;
        }
        public int UpdateSignUsers(string signUsers, int customerId, int id)
        {
            // Sets the SignUsers text of one customer certificate. It returns the Id on success
            // and 0 if no row matches or any step throws, since the catch swallows the exception.
            try
            {
                var signCer = SignCerDAL.GetAll().FirstOrDefault(e => e.Id == id && e.CustomerId == customerId);
                signCer.SignUsers = signUsers;
                SignCerDAL.Update(signCer);
                SaveChanges();
                return (int)signCer.Id;
            }
            catch { return 0; }
        }
        /// <summary>
        /// Deferred, filterable and pageable query over one customer's certificates. Any filter
        /// left at 0 or false is skipped, and total is returned through the out parameter.
        /// </summary>
        public IQueryable<CertificateModel> GetCertificatesWithPaging(out int total, int skip = 0, int take = 0, int customerId = 0, int status = 0, bool getExpiredCerts = false, bool isHSM = false, bool isToken = false, int id = 0)
        {
            var cers = SignCerDAL.GetAll().Where(e => e.CustomerId == customerId);
            // Worked cases: status 3 keeps Status 3 rows that have not expired. status 7 keeps
            // rows that are Status 7 or already expired, whatever their status. status 0 adds no
            // status filter.
            if (status > 0 && status != 7)
            {
                cers = cers.Where(e => e.Status == status && e.ExpireDate > DateTime.Now);
            }
            else if (status > 0 && status == 7)
            {
                cers = cers.Where(e => e.Status == status || e.ExpireDate < DateTime.Now);
            }
            // getExpiredCerts adds expired rows that are not Status 7. Combined with status 7 it
            // leaves only expired rows with another status, because both conditions must hold.
            if (getExpiredCerts)
            {
                cers = cers.Where(e => e.ExpireDate < DateTime.Now && e.Status != 7);
            }

            if (isHSM)
            {
                // The sign type names are compared exactly. isHSM and isToken together can match
                // nothing, since one row cannot have both names.
                cers = cers.Where(e => e.SignTypeName == "HSM");
            }

            if (isToken)
            {
                cers = cers.Where(e => e.SignTypeName == "Token");
            }
            if (id > 0)
            {
                cers = cers.Where(e => e.Id == id);
            }
            IQueryable<CertificateModel> results = cers.Select(e => new CertificateModel
            {
                Id = e.Id,
                BranchId = e.BranchId,
                Certificate = e.Certificate,
                CustomerId = e.CustomerId,
                OwnerName = e.OwnerName,
                Status = e.Status,
                SignTypeName = e.SignTypeName,
                SerialNumber = e.SerialNumber,
                IssuedDate = e.IssuedDate,
                ExpireDate = e.ExpireDate,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Access_token = e.Access_token,
                Password = e.Password,
                SignUsers = e.SignUsers,
                IssuerName = e.IssuerName,
                IssuedType = e.IssuedType,
                IsExpiredCert = e.ExpireDate < DateTime.Now
            }).OrderBy(CerModel => CerModel.Status).ThenByDescending(CerModel => CerModel.ExpireDate);
            // total is counted after ordering but before Skip and Take. For example, with 45
            // matches, skip 20 and take 10, total is 45 and rows 21 to 30 come back; skip or take
            // of 0 means no limit on that side.
            total = results.Select(e => e.Id).Count();
            if (skip > 0) results = results.Skip(skip);
            if (take > 0) results = results.Take(take);
            return results;
        }

        /// <summary>
        /// Agency version of GetCertificatesWithPaging over tblSignCerAgency, keyed by agencyId. It
        /// uses the same status 7, expiry, sign type, id and paging rules, but its projection has
        /// no branch or customer fields.
        /// </summary>
        public IQueryable<CertificateModel> GetCertificatesAgencyWithPaging(out int total, int skip = 0, int take = 0, int agencyId = 0, int status = 0, bool getExpiredCerts = false, bool isHSM = false, bool isToken = false, int id = 0)
        {
            var cers = SignCerAgencyDAL.GetAll().Where(e => e.AgencyId == agencyId);
            if (status > 0 && status != 7)
            {
                cers = cers.Where(e => e.Status == status && e.ExpireDate > DateTime.Now);
            }
            else if (status > 0 && status == 7)
            {
                cers = cers.Where(e => e.Status == status || e.ExpireDate < DateTime.Now);
            }
            if (getExpiredCerts)
            {
                cers = cers.Where(e => e.ExpireDate < DateTime.Now && e.Status != 7);
            }

            if (isHSM)
            {
                cers = cers.Where(e => e.SignTypeName == "HSM");
            }

            if (isToken)
            {
                cers = cers.Where(e => e.SignTypeName == "Token");
            }
            if (id > 0)
            {
                cers = cers.Where(e => e.Id == id);
            }
            IQueryable<CertificateModel> results = cers.Select(e => new CertificateModel
            {
                Id = e.Id,
                AgencyId = e.AgencyId,
                Certificate = e.Certificate,
                OwnerName = e.OwnerName,
                Status = e.Status,
                SignTypeName = e.SignTypeName,
                SerialNumber = e.SerialNumber,
                IssuedDate = e.IssuedDate,
                ExpireDate = e.ExpireDate,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Access_token = e.Access_token,
                Password = e.Password,
                IsExpiredCert = e.ExpireDate < DateTime.Now
            }).OrderBy(CerModel => CerModel.Status).ThenByDescending(CerModel => CerModel.ExpireDate);
            total = results.Select(e => e.Id).Count();
            if (skip > 0) results = results.Skip(skip);
            if (take > 0) results = results.Take(take);
            return results;
        }

        /// <summary>
        /// Admin query over all agency certificates, optionally filtered by status and tax code. It
        /// uses the same status 7 and expiry rule as the paging methods above.
        /// </summary>
        public IQueryable<CertificateModel> GetCertificatesAgencyByAdmin(out int total, int skip = 0, int take = 0, int status = 0, string taxcode = "")
        {
            var cers = SignCerAgencyDAL.GetAll();
            if (status > 0 && status != 7)
            {
                cers = cers.Where(e => e.Status == status && e.ExpireDate > DateTime.Now);
            }
            else if (status > 0 && status == 7)
            {
                cers = cers.Where(e => e.Status == status || e.ExpireDate < DateTime.Now);
            }
            var angencies = AgencyDAL.GetAll();
            // GroupJoin followed by SelectMany with DefaultIfEmpty is a left join, so certificates
            // without a matching agency are kept with empty Name and TaxCode.
            var results = cers.GroupJoin(angencies, signCerAgency => signCerAgency.AgencyId, angency => angency.Id, (signCerAgency, _angencies) => new { signCerAgency, _angencies })
                .SelectMany(
                h => h._angencies.DefaultIfEmpty(),
                (h, _angency) => new CertificateModel
                {
                    Id = h.signCerAgency.Id,
                    AgencyId = h.signCerAgency.AgencyId,
                    Certificate = h.signCerAgency.Certificate,
                    OwnerName = h.signCerAgency.OwnerName,
                    Status = h.signCerAgency.Status,
                    SignTypeName = h.signCerAgency.SignTypeName,
                    SerialNumber = h.signCerAgency.SerialNumber,
                    IssuedDate = h.signCerAgency.IssuedDate,
                    ExpireDate = h.signCerAgency.ExpireDate,
                    CreateBy = h.signCerAgency.CreateBy,
                    CreateDate = h.signCerAgency.CreateDate,
                    ModifiedBy = h.signCerAgency.ModifiedBy,
                    ModifiedDate = h.signCerAgency.ModifiedDate,
                    Access_token = h.signCerAgency.Access_token,
                    Password = h.signCerAgency.Password,
                    IsExpiredCert = h.signCerAgency.ExpireDate < DateTime.Now,
                    Name = _angency != null ? _angency.Name : string.Empty,
                    TaxCode = _angency != null ? _angency.Taxcode : string.Empty
                });

            if (!string.IsNullOrEmpty(taxcode))
            {
                // The tax-code filter is a substring match on the joined TaxCode. It therefore
                // removes certificates that have no agency, whose TaxCode is empty.
                results = results.Where(e => e.TaxCode.Contains(taxcode));
            }
            results = results.OrderByDescending(CerModel => CerModel.ExpireDate);
            // total reflects every filter but not Skip or Take, and the results are ordered by
            // ExpireDate descending.
            total = results.Select(e => e.Id).Count();
            if (skip > 0) results = results.Skip(skip);
            if (take > 0) results = results.Take(take);
            return results;
        }
        /// <summary>
        /// Inserts a customer certificate straight from the model with no duplicate check. Status,
        /// CreateBy and CreateDate come from the caller, and a null CustomerId is stored as 0.
        /// </summary>
        public void InsertSignCert(CertificateModel model)
        {
            try
            {
                tblSignCer tblSignCer = new tblSignCer
                {
                    BranchId = model.BranchId,
                    Certificate = model.Certificate,
                    CustomerId = model.CustomerId ?? 0,
                    OwnerName = model.OwnerName,
                    Status = model.Status,
                    SignTypeName = model.SignTypeName,
                    SerialNumber = model.SerialNumber,
                    IssuedDate = model.IssuedDate,
                    ExpireDate = model.ExpireDate,
                    CreateBy = model.CreateBy,
                    CreateDate = model.CreateDate,
                    Access_token = model.Access_token,
                    Password = model.Password,
                    SignUsers = model.SignUsers,
                    IssuerName = model.IssuerName,
                    IssuedType = model.IssuedType
                };
                SignCerDAL.Add(tblSignCer);
                SaveChanges();
            }
            catch (Exception ex)
            {
                // Any exception from building or saving the row is handed to the base CatchError
                // rather than propagating directly from here.
                CatchError(ex);
            }
        }
        /// <summary>
        /// Overwrites every certificate field of the row with the given id. The model's CreateBy
        /// and CreateDate are written into ModifiedBy and ModifiedDate.
        /// </summary>
        public void UpdateSignCert(CertificateModel model, long id = 0)
        {
            try
            {
                tblSignCer tblSignCer = SignCerDAL.GetAll().FirstOrDefault(e => e.Id == id);
                if (tblSignCer == null)
                {
                    // The not-found BusinessException is thrown inside the try, so it also goes
                    // through CatchError below.
                    throw new BusinessException("Không tìm thấy thông tin certificate để cập nhật");
                }
                tblSignCer.BranchId = model.BranchId;
                tblSignCer.Certificate = model.Certificate;
                tblSignCer.CustomerId = model.CustomerId ?? 0;
                tblSignCer.OwnerName = model.OwnerName;
                tblSignCer.Status = model.Status;
                tblSignCer.SignTypeName = model.SignTypeName;
                tblSignCer.SerialNumber = model.SerialNumber;
                tblSignCer.IssuedDate = model.IssuedDate;
                tblSignCer.ExpireDate = model.ExpireDate;
                tblSignCer.ModifiedBy = model.CreateBy;
                tblSignCer.ModifiedDate = model.CreateDate;
                tblSignCer.Access_token = model.Access_token;
                tblSignCer.Password = model.Password;
                tblSignCer.SignUsers = model.SignUsers;
                tblSignCer.IssuerName = model.IssuerName;
                tblSignCer.IssuedType = model.IssuedType;
                SignCerDAL.Update(tblSignCer);
                SaveChanges();
            }
            catch (Exception ex)
            {
                CatchError(ex);
            }
        }

        /// <summary>
        /// Deletes a customer certificate only while it is at Status 3. For any other status, or an
        /// unknown id, a BusinessException is raised and routed to CatchError.
        /// </summary>
        public void DeleteCustomerCer(long id = 0)
        {
            try
            {
                //xóa chứng thư số khi approve hoặc cancel
                tblSignCer tblSignCer = SignCerDAL.GetAll().Where(e => e.Id == id && e.Status == 3).FirstOrDefault();
                if (tblSignCer == null)
                {
                    throw new BusinessException("Không tìm thấy chứng thư số trạng thái chờ duyệt để xóa");
                }
                // The Status 3 check was done by the lookup above, so this delete by Id alone is
                // reached only for a Status 3 row.
                SignCerDAL.Delete(e => e.Id == id);
                SaveChanges();
            }
            catch (Exception ex)
            {
                CatchError(ex);
            }
        }
    }
}
