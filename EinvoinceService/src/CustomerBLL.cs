/*
 * Reads and writes the sellers, branches, buyers, tax authorities and inquiries of the e-invoice
 * service, and turns table entities into model objects for callers. Each method starts from GetAll
 * on one of the DAL objects built in the constructor, narrows the query with LINQ filters and
 * projects it to CustomerModel, BranchModel, CompanyCusModel, CoQuanThueModel, InquiryModel or
 * ListTaxcode. Write methods load or create an entity, copy the model's fields onto it, call Add,
 * Update or Delete on the DAL, and then call SaveChanges from BLLBase. Methods that return
 * IQueryable hand back a deferred query, so the caller's enumeration runs the filtering, paging
 * and projection.
 */
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using Library.Encryption;
using StackExchange.Redis;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Einvoince.Service
{
    /// <summary>
    /// Business layer over several DAL objects. The only instance state is these DAL references,
    /// and all of them are built from the DatabaseFactory that BLLBase exposes.
    /// </summary>
    public class CustomerBLL : BLLBase
    {
        /// <summary>
        /// Access to tblCompanyCus rows, which are the buyers tied to a seller through CustomerId.
        /// </summary>
        private ItblCompanyCusDAL buyerDAL;
        /// <summary>
        /// tblCustomer access used by the seller methods. customerDAL below is a second, separate
        /// instance of the same DAL type.
        /// </summary>
        private ItblCustomerDAL sellerDAL;
        private ItblUserDAL userDAL;
        /// <summary>
        /// Second tblCustomerDAL instance. GetCustomer, GetCustomerInfo, IsValidTaxCode,
        /// GetListCustomerTaxcode and GetCustomerByTaxCode use it.
        /// </summary>
        private ItblCustomerDAL customerDAL;
        /// <summary>
        /// tblBranch access. Branches link to a seller through CustomerID.
        /// </summary>
        private ItblBranchDAL BranchDAL;
        /// <summary>
        /// tblAgency access. It resolves the agency filter in the seller lookups and supplies
        /// AgencyName in GetListSeller.
        /// </summary>
        private ItblAgencyDAL AgencyDAL;
        /// <summary>
        /// Tax authority table access, read by GetCQT, GetParentCQT and GetListCoQuanThue.
        /// </summary>
        private ICQThueDAL CQTDAL;
        /// <summary>
        /// Inquiry table access, used for listing inquiries, adding them and marking them
        /// processed.
        /// </summary>
        private IInquiryDAL InquiryDAL;
        /// <summary>
        /// connectionString defaults to an empty string and is passed unchanged to BLLBase.
        /// </summary>
        public CustomerBLL(string connectionString = "")
            : base(connectionString)
        {
            // Every DAL is constructed from the same DatabaseFactory supplied by the base class.
            buyerDAL = new tblCompanyCusDAL(DatabaseFactory);
            sellerDAL = new tblCustomerDAL(DatabaseFactory);
            userDAL = new tblUserDAL(DatabaseFactory);
            customerDAL = new tblCustomerDAL(DatabaseFactory);
            BranchDAL = new tblBranchDAL(DatabaseFactory);
            AgencyDAL = new tblAgencyDAL(DatabaseFactory);
            CQTDAL = new CQThueDAL(DatabaseFactory);
            InquiryDAL = new InquiryDAL(DatabaseFactory);
        }

        /// <summary>
        /// Lấy danh thông tin người bán
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public CustomerModel GetSeller(int customerId)
        {
            // Filters on the primary key, so at most one row matches, and FirstOrDefault returns
            // null for an unknown id. This overload also fills allowNegativeTotal, RepresentId,
            // RepresentIdDate and RepresentPlace, which the tax code overload and GetSellers leave
            // out.
            return sellerDAL.GetAll().Where(e => e.Id == customerId).Select(e => new CustomerModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                Address = e.Address,
                AgencyId = e.AgencyId,
                BankNumber = e.BankNumber,
                ContactEmail = e.ContactEmail,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ContactName = e.ContactName,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
                ContactPhone = e.ContactPhone,
                IsDateOfInvoice = e.IsDateOfInvoice,
                IsKeepInvocie = e.IsKeepInvocie,
                IsReport = e.IsReport,
                IsServiceCheck = e.IsServiceCheck,
                IsSMS = e.IsSMS,
                Name = e.Name,
                RepName = e.RepName,
                RepPosition = e.RepPosition,
                Status = e.Status,
                Taxcode = e.Taxcode,
                website = e.website,
                ProvinceId = e.ProvinceId,
                BackInvocie = e.BackInvocie,
                CQThue = e.CQThue,
                allowNegativeTotal = e.allowNegativeTotal,
                RepresentId = e.RepresentId,
                RepresentIdDate = e.RepresentIdDate,
                RepresentPlace = e.RepresentPlace
            }).FirstOrDefault();
        }


        /// <summary>
        /// Finds a seller by exact tax code with no status filter, so a seller in any status, 注销
        /// included, can come back. When several rows share the code, FirstOrDefault takes one with
        /// no ordering. allowNegativeTotal and the three Represent fields are not projected and
        /// keep their default values in the result.
        /// </summary>
        public CustomerModel GetSeller(string taxCode)
        {
            return sellerDAL.GetAll().Where(e => e.Taxcode == taxCode).Select(e => new CustomerModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                Address = e.Address,
                AgencyId = e.AgencyId,
                BankNumber = e.BankNumber,
                ContactEmail = e.ContactEmail,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ContactName = e.ContactName,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
                ContactPhone = e.ContactPhone,
                IsDateOfInvoice = e.IsDateOfInvoice,
                IsKeepInvocie = e.IsKeepInvocie,
                IsReport = e.IsReport,
                IsServiceCheck = e.IsServiceCheck,
                IsSMS = e.IsSMS,
                Name = e.Name,
                RepName = e.RepName,
                RepPosition = e.RepPosition,
                Status = e.Status,
                Taxcode = e.Taxcode,
                website = e.website,
                ProvinceId = e.ProvinceId,
                BackInvocie = e.BackInvocie,
                CQThue = e.CQThue
            }).FirstOrDefault();
        }


        /// <summary>
        /// Returns a deferred query over the sellers whose Id is in Ids. The lambda captures the
        /// list, so it is read when the query runs, and an empty list yields no rows. The
        /// projection matches GetSeller(string), without allowNegativeTotal or the Represent
        /// fields.
        /// </summary>
        public IQueryable<CustomerModel> GetSellers(List<int> Ids)
        {
            return sellerDAL.GetAll().Where(e => Ids.Contains(e.Id)).Select(e => new CustomerModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                Address = e.Address,
                AgencyId = e.AgencyId,
                BankNumber = e.BankNumber,
                ContactEmail = e.ContactEmail,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ContactName = e.ContactName,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
                ContactPhone = e.ContactPhone,
                IsDateOfInvoice = e.IsDateOfInvoice,
                IsKeepInvocie = e.IsKeepInvocie,
                IsReport = e.IsReport,
                IsServiceCheck = e.IsServiceCheck,
                IsSMS = e.IsSMS,
                Name = e.Name,
                RepName = e.RepName,
                RepPosition = e.RepPosition,
                Status = e.Status,
                Taxcode = e.Taxcode,
                website = e.website,
                ProvinceId = e.ProvinceId,
                BackInvocie = e.BackInvocie,
                CQThue = e.CQThue
            });
        }


        /// <summary>
        /// Lấy thông tin người bán theo MST và đại lý
        /// </summary>
        /// <param name="taxCode"></param>
        /// <param name="AgencyId"></param>
        /// <param name="ParentId"></param>
        /// <param name="ParentAdminId"></param>
        /// <returns></returns>
        public CustomerModel GetCustomerByAngecy(string taxCode, int AgencyId, int ParentId, int ParentAdminId)
        {
            // The agency counts only when its Id, ParentId and ParentAdminId all equal the
            // arguments. If any of the three differs, agency stays null.
            var query = AgencyDAL.GetAll().Where(e => e.Id == AgencyId);
            query = query.Where(e => e.Id == AgencyId);
            query = query.Where(e => e.ParentId == ParentId);
            query = query.Where(e => e.ParentAdminId == ParentAdminId);
            var agency = query.FirstOrDefault();
            // Candidate sellers need the exact tax code and a Status of 1 or 4. Any other status
            // is never returned here.
            var querySeller = sellerDAL.GetAll().Where(e => e.Taxcode == taxCode && (e.Status == 1 || e.Status == 4));
            // When the agency triple matched, the seller must also belong to that agency. When it
            // did not match, the agency condition is dropped entirely, and any seller with the tax
            // code and status 1 or 4 can be returned. For example, taxCode "0101" with a wrong
            // ParentId returns the first active "0101" seller under any agency.
            if (agency != null)
            {
                querySeller = querySeller.Where(e => e.AgencyId == agency.Id);
            }
            // Unlike GetSeller(string), this projection includes RepresentId, RepresentIdDate and
            // RepresentPlace. allowNegativeTotal is still not filled.
            return querySeller.Select(e => new CustomerModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                Address = e.Address,
                AgencyId = e.AgencyId,
                BankNumber = e.BankNumber,
                ContactEmail = e.ContactEmail,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ContactName = e.ContactName,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
                ContactPhone = e.ContactPhone,
                IsDateOfInvoice = e.IsDateOfInvoice,
                IsKeepInvocie = e.IsKeepInvocie,
                IsReport = e.IsReport,
                IsServiceCheck = e.IsServiceCheck,
                IsSMS = e.IsSMS,
                Name = e.Name,
                RepName = e.RepName,
                RepPosition = e.RepPosition,
                Status = e.Status,
                Taxcode = e.Taxcode,
                website = e.website,
                ProvinceId = e.ProvinceId,
                BackInvocie = e.BackInvocie,
                CQThue = e.CQThue,
                RepresentId = e.RepresentId,
                RepresentIdDate = e.RepresentIdDate,
                RepresentPlace = e.RepresentPlace
            }).FirstOrDefault();
        }

        /// <summary>
        /// Pages through sellers with optional filters, returns one page and writes the number of
        /// all matching rows to total. page is 1-based: page 3 with pagesize 20 skips 40 rows and
        /// takes the next 20. AgencyId has three meanings: positive filters by agency, -1 fills
        /// AgencyName, and anything else leaves agency untouched.
        /// </summary>
        public List<CustomerModel> GetListSeller(int page,int pagesize, out int total, string Name, string taxCode, string Address, int Status, int AgencyId, int ParentId, int ParentAdminId)
        {

            var taxCode2 = taxCode;
            var AgencyId2 = AgencyId;
            var ParentAdminId2 = ParentAdminId;
            var Name2 = Name;
            var Address2 = Address;
            var Status2 = Status;

            // queryAgency starts as the whole agency table. It is narrowed only in the AgencyId >
            // 0 branch.
            var queryAgency = AgencyDAL.GetAll();
            var query = sellerDAL.GetAll();
            // The tax code is an exact match, unlike Name and Address below, which use substring
            // Contains.
            if (!string.IsNullOrWhiteSpace(taxCode2))
            {
                query = query.Where(e => e.Taxcode == taxCode2);
            }
            List<tblAgency> agencies = new List<tblAgency>();
            // A positive AgencyId limits sellers to the agencies matched by Id and, when
            // ParentAdminId is also positive, by ParentAdminId. ParentId is not used in this
            // method. If no agency matches, agencyIds is empty and no seller passes the filter.
            if (AgencyId2 > 0)
            {
                if (AgencyId2 > 0)
                {
                    queryAgency = queryAgency.Where(e => e.Id == AgencyId2);
                }
                if (ParentAdminId2 > 0)
                {
                    queryAgency = queryAgency.Where(e => e.ParentAdminId == ParentAdminId2);
                }
                agencies = queryAgency.ToList();
                if (agencies != null)
                {
                    // Agency ids are widened to long to compare with the seller's nullable
                    // AgencyId. A seller with no agency is compared as 0.
                    var agencyIds = agencies.Select(e => (long)e.Id).ToArray();
                    query = query.Where(e => agencyIds.Contains(e.AgencyId ?? 0));
                }
            }
            else
            {
                // With no agency filter, the whole agency table is loaded into memory. The list is
                // used only for the AgencyName lookup when AgencyId is -1.
                agencies = queryAgency.ToList();
            }
            // Name and Address are substring tests. A blank or whitespace-only value skips its
            // filter.
            if (!string.IsNullOrWhiteSpace(Name2))
            {
                query = query.Where(e => e.Name.Contains(Name2));
            }
            if (!string.IsNullOrWhiteSpace(Address2))
            {
                query = query.Where(e => e.Address.Contains(Address2));
            }
            // A positive Status selects that exact status. Zero or a negative value shows every
            // status except SellerSatus.注销.
            if (Status2 > 0)
            {
                query = query.Where(e => e.Status == Status2);
            }
            else
            {
                query = query.Where(e => e.Status != (int)Einvoince.Domain.Enum.SellerSatus.注销);
            }
            // total is counted after all filters but before ordering and paging. It is the full
            // match count, not the size of the returned page.
            total = query.Count();
            // Ordering by Id gives Skip and Take a fixed row order, so consecutive pages do not
            // overlap or skip rows.
            query = query.OrderBy(e => e.Id);
            query = query.Skip((page - 1) * pagesize);
            query = query.Take(pagesize);
            var customerModels = query.Select(e => new CustomerModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                Address = e.Address,
                AgencyId = e.AgencyId,
                BankNumber = e.BankNumber,
                ContactEmail = e.ContactEmail,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ContactName = e.ContactName,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
                ContactPhone = e.ContactPhone,
                IsDateOfInvoice = e.IsDateOfInvoice,
                IsKeepInvocie = e.IsKeepInvocie,
                IsReport = e.IsReport,
                IsServiceCheck = e.IsServiceCheck,
                IsSMS = e.IsSMS,
                Name = e.Name,
                RepName = e.RepName,
                RepPosition = e.RepPosition,
                Status = e.Status,
                Taxcode = e.Taxcode,
                website = e.website,
                ProvinceId = e.ProvinceId,
                BackInvocie = e.BackInvocie,
                CQThue = e.CQThue
            }).ToList();
            // Only AgencyId -1 fills AgencyName, matched in memory against the full agency list
            // loaded above. A seller whose agency is not in that list keeps AgencyName unset.
            // Other values, including 0, skip this step.
            if (AgencyId2 == -1)
            {
                customerModels = customerModels.Select(e =>
                {
                    var agency = agencies.FirstOrDefault(a => a.Id == e.AgencyId);
                    if (agency != null)
                    {
                        e.AgencyName = agency.Name;
                        return e;
                    }
                    return e;
                }).ToList();
            }
            return customerModels;
        }

        /// <summary>
        /// Lấy thông tin người mua theo mã tên đăng nhập
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public IQueryable<CustomerModel> GetCustomer(string UserName, string Password)
        {
            // The value compared with tblUser.Password is MD5.Encrypt applied to UserName followed
            // directly by Password. Changing the concatenation order changes what is compared
            // against the stored value.
            string passwordHashed = MD5.Encrypt(UserName+Password);
            IQueryable<tblUser> query = userDAL.GetAll().Where(e => e.UserName == UserName && e.Password ==  passwordHashed);
            // If no user matches, the method returns null rather than an empty query. Callers must
            // check for null before enumerating.
            var user = query.FirstOrDefault();
            if (user != null)
            {
                // The customer is found through user.CustomerId. UserID in the result comes from
                // the matched account, not from the customer row. The returned query still has to
                // be enumerated.
                return customerDAL.GetAll().Where(e => e.Id == user.CustomerId).Select(e => new CustomerModel
                {
                    Id = e.Id,
                    Address = e.Address,
                    Email = e.Email,
                    PhoneNumber = e.PhoneNumber,
                    ContactEmail = e.ContactEmail,
                    ContactName = e.ContactName,
                    ContactPhone = e.ContactPhone,
                    Name = e.Name,
                    RepName = e.RepName,
                    RepPosition = e.RepPosition,
                    Status = e.Status,
                    Bank = e.Bank,
                    BankNumber = e.BankNumber,
                    AccBank = e.AccBank,
                    AgencyId = e.AgencyId,
                    Fax = e.Fax,
                    CreateBy = e.CreateBy,
                    CreateDate = e.CreateDate,
                    Taxcode = e.Taxcode,
                    ModifiedDate = e.ModifiedDate,
                    ModifiedBy = e.ModifiedBy,
                    website = e.website,
                    IsDateOfInvoice = e.IsDateOfInvoice,
                    IsKeepInvocie = e.IsKeepInvocie,
                    IsReport = e.IsReport,
                    IsServiceCheck = e.IsServiceCheck,
                    IsSMS = e.IsSMS,
                    UserID = user.Id,
                    BackInvocie=e.BackInvocie,
                    CQThue=e.CQThue
                });
            }
            return null;
        }

        /// <summary>
        /// Lấy thông tin khách hàng từ Id tài khoản và Id khách hàng
        /// </summary>
        /// <param name="customerId">Id khách hàng</param>
        /// <param name="UserId">Id tài khoản</param>
        /// <returns></returns>
        public CustomerModel GetCustomerInfo(int customerId, int UserId)
        {
            // The account must belong to the given customer, so both CustomerId and Id have to
            // match. Otherwise null is returned without reading the customer table.
            IQueryable<tblUser> query = userDAL.GetAll().Where(e => e.CustomerId == customerId && e.Id == UserId);
            var user = query.FirstOrDefault();
            if (user != null)
            {
                return customerDAL.GetAll().Where(e => e.Id == user.CustomerId).Select(e => new CustomerModel
                {
                    Id = e.Id,
                    Address = e.Address,
                    Email = e.Email,
                    PhoneNumber = e.PhoneNumber,
                    ContactEmail = e.ContactEmail,
                    ContactName = e.ContactName,
                    ContactPhone = e.ContactPhone,
                    Name = e.Name,
                    RepName = e.RepName,
                    RepPosition = e.RepPosition,
                    Status = e.Status,
                    Bank = e.Bank,
                    BankNumber = e.BankNumber,
                    AccBank = e.AccBank,
                    AgencyId = e.AgencyId,
                    Fax = e.Fax,
                    CreateBy = e.CreateBy,
                    CreateDate = e.CreateDate,
                    Taxcode = e.Taxcode,
                    ModifiedDate = e.ModifiedDate,
                    ModifiedBy = e.ModifiedBy,
                    website = e.website,
                    IsDateOfInvoice = e.IsDateOfInvoice,
                    IsKeepInvocie = e.IsKeepInvocie,
                    IsReport = e.IsReport,
                    IsServiceCheck = e.IsServiceCheck,
                    IsSMS = e.IsSMS,
                    UserID = user.Id,
                    BackInvocie=e.BackInvocie,
                    CQThue=e.CQThue
                }).FirstOrDefault();
            }
            return null;
        }

        public void UpdateSeller(CustomerModel model, int userId)
        {
            // Looks the seller up by model.Id. If no seller has that id, nothing is written and no
            // error is raised.
            var seller = sellerDAL.GetAll().FirstOrDefault(e => e.Id == model.Id);
            if (seller != null)
            {
                seller.Email = model.Email;
                seller.AccBank = model.AccBank;
                seller.Bank = model.Bank;
                seller.Address = model.Address;
                seller.AgencyId = model.AgencyId;
                seller.BankNumber = model.BankNumber;
                seller.ContactEmail = model.ContactEmail;
                // CreateBy and CreateDate are overwritten from the model. A caller must send the
                // original values back to keep them.
                seller.CreateBy = model.CreateBy;
                seller.CreateDate = model.CreateDate;
                seller.ContactName = model.ContactName;
                seller.Fax = model.Fax;
                // ModifiedBy comes from the userId argument and ModifiedDate from the base class's
                // Now. Any such values in the model are ignored.
                seller.ModifiedBy = userId;
                seller.ModifiedDate = Now;
                seller.PhoneNumber = model.PhoneNumber;
                seller.ContactPhone = model.ContactPhone;
                seller.IsDateOfInvoice = model.IsDateOfInvoice;
                seller.IsKeepInvocie = model.IsKeepInvocie;
                seller.IsReport = model.IsReport;
                seller.IsServiceCheck = model.IsServiceCheck;
                seller.IsSMS = model.IsSMS;
                seller.Name = model.Name;
                seller.RepName = model.RepName;
                seller.RepPosition = model.RepPosition;
                seller.Status = model.Status;
                seller.Taxcode = model.Taxcode;
                seller.website = model.website;
                seller.ProvinceId = model.ProvinceId;
                seller.BackInvocie = model.BackInvocie;
                seller.allowNegativeTotal = model.allowNegativeTotal;
                seller.CQThue = model.CQThue;
                seller.RepresentId = model.RepresentId;
                seller.RepresentIdDate = model.RepresentIdDate;
                seller.RepresentPlace = model.RepresentPlace;
                // Update registers the changed entity, and SaveChanges then writes it.
                sellerDAL.Update(seller);
                SaveChanges();
            }
        }

        /// <summary>
        /// Creates a seller from the model and returns its Id, also storing it in model.Id.
        /// CreateBy and CreateDate are taken from the model as given, while ModifiedBy and
        /// ModifiedDate come from userId and Now. No check is made for an existing seller with the
        /// same tax code.
        /// </summary>
        public int InsertSeller(CustomerModel model, int userId)
        {
            var seller = new tblCustomer();
            seller.Email = model.Email;
            seller.AccBank = model.AccBank;
            seller.Bank = model.Bank;
            seller.Address = model.Address;
            seller.AgencyId = model.AgencyId;
            seller.BankNumber = model.BankNumber;
            seller.ContactEmail = model.ContactEmail;
            seller.CreateBy = model.CreateBy;
            seller.CreateDate = model.CreateDate;
            seller.ContactName = model.ContactName;
            seller.Fax = model.Fax;
            seller.ModifiedBy = userId;
            seller.ModifiedDate = Now;
            seller.PhoneNumber = model.PhoneNumber;
            seller.ContactPhone = model.ContactPhone;
            seller.IsDateOfInvoice = model.IsDateOfInvoice;
            seller.IsKeepInvocie = model.IsKeepInvocie;
            seller.IsReport = model.IsReport;
            seller.IsServiceCheck = model.IsServiceCheck;
            seller.IsSMS = model.IsSMS;
            seller.Name = model.Name;
            seller.RepName = model.RepName;
            seller.RepPosition = model.RepPosition;
            seller.Status = model.Status;
            seller.Taxcode = model.Taxcode;
            seller.website = model.website;
            seller.ProvinceId = model.ProvinceId;
            seller.BackInvocie = model.BackInvocie;
            seller.allowNegativeTotal = model.allowNegativeTotal;
            seller.CQThue = model.CQThue;
            seller.RepresentId = model.RepresentId;
            seller.RepresentIdDate = model.RepresentIdDate;
            seller.RepresentPlace = model.RepresentPlace;
            sellerDAL.Add(seller);
            SaveChanges();
            // model.Id is read from the entity after Add and SaveChanges have run.
            model.Id = seller.Id;
            return model.Id;
        }


        public List<string> GetListSellerByProvinceId(string ProvinceId)
        {
            // A plain prefix test on the seller tax code. For example, "01" matches "0101234567"
            // and "0198", but not "1010". Sellers in every status are included.
            return sellerDAL.GetAll().Where(e => e.Taxcode.StartsWith(ProvinceId)).Select(e => e.Taxcode).ToList();
        }

        /// <summary>
        /// Xóa thông tin khách hàng
        /// </summary>
        /// <param name="Id"></param>
        public void DeleteSeller(int Id)
        {
            // Checks for the seller first, so an unknown id raises BusinessException instead of
            // deleting nothing. The delete then runs on the same id predicate.
            if(sellerDAL.GetAll().Where(e=>e.Id == Id).FirstOrDefault() == null)
            {
                throw new BusinessException("Không tìm thấy khách hàng");
            }
            sellerDAL.Delete(e => e.Id == Id);
            SaveChanges();
        }



        public bool IsValidTaxCode(string taxCode, int agencyId)
        {
            // Returns true when a seller with this exact tax code already exists under the given
            // agency, and false otherwise. It tests for existence, not for the format of the code.
            return customerDAL.GetAll().Where(e => e.Taxcode == taxCode && e.AgencyId == agencyId).FirstOrDefault() != null;
        }

        /// <summary>
        /// Thêm thông tin chi nhánh khách hàng
        /// </summary>
        /// <param name="modal"></param>
        public void InsertBrand(BranchModel modal)
        {
            // Status is set to 1 for every new branch, and CreateDate comes from Now, whatever the
            // model holds. ModifiedBy and ModifiedDate are not set.
            var brand = new tblBranch();
            brand.Name = modal.Name;
            brand.Address = modal.Address;
            brand.Taxcode = modal.Taxcode;
            brand.PhoneNumber = modal.PhoneNumber;
            brand.Fax = modal.Fax;
            brand.AccBank = modal.AccBank;
            brand.Bank = modal.Bank;
            brand.Email = modal.Email;
            brand.Website = modal.Website;
            brand.CreateBy = modal.CreateBy;
            brand.CreateDate = Now;
            brand.Status = 1;
            brand.CustomerID = modal.CustomerID;
            BranchDAL.Add(brand);
            SaveChanges();
            // The id is read from the saved entity and written back into modal.Id, because the
            // method returns nothing.
            modal.Id = brand.Id;
        }

        /// <summary>
        /// Cập nhật thông tin chi nhánh khách hàng
        /// </summary>
        /// <param name="modal"></param>
        /// <param name="Id"></param>
        public void UpdateBrand(BranchModel modal, int Id)
        {
            // Only the name, address, contact and bank fields change. Taxcode, Status, CustomerID
            // and all audit columns stay as stored, and ModifiedBy and ModifiedDate are not
            // updated.
            var brand = BranchDAL.GetAll().FirstOrDefault(e => e.Id == Id);
            brand.Name = modal.Name;
            brand.Address = modal.Address;
            brand.PhoneNumber = modal.PhoneNumber;
            brand.Fax = modal.Fax;
            brand.Website = modal.Website;
            brand.Email = modal.Email;
            brand.AccBank = modal.AccBank;
            brand.Bank = modal.Bank;

            BranchDAL.Update(brand);
            SaveChanges();
        }

        /// <summary>
        /// Lấy thông tin chi nhánh Khách hàng
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="branchId"></param>
        /// <returns></returns>
        public IQueryable<BranchModel> GetBranches(int customerId = 0, int branchId = 0)
        {
            // customerId is matched literally, so the default 0 selects branches whose CustomerID
            // is 0. Branches in BranchStatus.注销 are always excluded. A positive branchId narrows
            // the result to that single branch, and 0 keeps all of the customer's branches.
            var query = BranchDAL.GetAll().Where(e => e.CustomerID == customerId && e.Status != (int)Einvoince.Domain.Enum.BranchStatus.注销);
            if (branchId > 0)
            {
                query = query.Where(e => e.Id == branchId);
            }
            return query.Select(branch => new BranchModel
            {
                Id = branch.Id,
                CustomerID = branch.CustomerID,
                AccBank = branch.AccBank,
                Address = branch.Address,
                Bank = branch.Bank,
                CreateBy = branch.CreateBy,
                CreateDate = branch.CreateDate,
                Email = branch.Email,
                Fax = branch.Fax,
                ModifiedBy = branch.ModifiedBy,
                ModifiedDate = branch.ModifiedDate,
                Name = branch.Name,
                PhoneNumber = branch.PhoneNumber,
                Status = branch.Status,
                Taxcode = branch.Taxcode,
                Website = branch.Website,
            });
        }


        /// <summary>
        /// Lấy thông tin chi nhánh Khách hàng theo Id,custmerId
        /// </summary>
        /// <param name="id"></param>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public BranchModel GetBranch(int id, int customerId)
        {
            // Both id and customerId must match, so another customer's branch returns null. Status
            // is not checked here, unlike in GetBranches.
            return BranchDAL.GetAll().Where(e => e.Id == id && e.CustomerID == customerId).Select(e => new BranchModel
            {
                Id = e.Id,
                CustomerID = e.CustomerID,
                AccBank = e.AccBank,
                Address = e.Address,
                Bank = e.Bank,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                Email = e.Email,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Name = e.Name,
                PhoneNumber = e.PhoneNumber,
                Status = e.Status,
                Taxcode = e.Taxcode,
                Website = e.Website,
            }).FirstOrDefault();
        }

        /// <summary>
        /// Lấy thông tin chi nhánh Khách hàng theo custmerId,Taxcode
        /// </summary>
        /// <param name="CustomerId"></param>
        /// <param name="Taxcode"></param>
        /// <returns></returns>
        public BranchModel GetBranchByTaxcode(int CustomerId, string Taxcode)
        {
            // Exact tax code within one customer. Any status is accepted, and several matches give
            // an unordered first hit.
            return BranchDAL.GetAll().Where(e => e.CustomerID == CustomerId && e.Taxcode == Taxcode).Select(e => new BranchModel
            {
                Id = e.Id,
                CustomerID = e.CustomerID,
                AccBank = e.AccBank,
                Address = e.Address,
                Bank = e.Bank,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                Email = e.Email,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Name = e.Name,
                PhoneNumber = e.PhoneNumber,
                Status = e.Status,
                Taxcode = e.Taxcode,
                Website = e.Website,
            }).FirstOrDefault();
        }

        /// <summary>
        /// Xóa chi nhánh của KH
        /// </summary>
        /// <param name="IdBrand"></param>
        public void DeleteBrand(int IdBrand)
        {
            // An unknown id raises BusinessException with an empty message before the delete. The
            // delete goes by id alone, with no customer check.
            if (BranchDAL.GetAll().FirstOrDefault(e => e.Id == IdBrand) == null)
            {
                throw new BusinessException("");
            }
            BranchDAL.Delete(e => e.Id == IdBrand);
            SaveChanges();
        }

        public List<CompanyCusModel> GetListBuyer(int customerId)
        {
            // Materialized list of every buyer of the customer, in no set order. GetListBuyers
            // below uses the same filter and projection but returns the query unexecuted.
            return buyerDAL.GetAll().Where(e => e.CustomerId == customerId).Select(e => new CompanyCusModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                CompanyAdd = e.CompanyAdd,
                CompanyName = e.CompanyName,
                CompanyTaxcode = e.CompanyTaxcode,
                ContractName = e.ContractName,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerId = e.CustomerId,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
            }).ToList();
        }

        /// <summary>
        /// Lấy thông tin người mua theo CustomerId
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public IQueryable<CompanyCusModel> GetListBuyers(int customerId)
        {
            return buyerDAL.GetAll().Where(e => e.CustomerId == customerId).Select(e => new CompanyCusModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                CompanyAdd = e.CompanyAdd,
                CompanyName = e.CompanyName,
                CompanyTaxcode = e.CompanyTaxcode,
                ContractName = e.ContractName,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerId = e.CustomerId,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
            });
        }

        /// <summary>
        /// Lấy chi tiết người mua từ Id người mua
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public CompanyCusModel GetBuyer(int Id)
        {
            // Looks up by buyer id alone, without a customer check, and returns null for an
            // unknown id.
            return buyerDAL.GetAll().Where(e => e.Id == Id).Select(e => new CompanyCusModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                CompanyAdd = e.CompanyAdd,
                CompanyName = e.CompanyName,
                CompanyTaxcode = e.CompanyTaxcode,
                ContractName = e.ContractName,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerId = e.CustomerId,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
            }).FirstOrDefault();
        }

        /// <summary>
        /// Lấy thông tin khách hàng theo tên
        /// </summary>
        /// <param name="name"></param>
        /// <param name="phone"></param>
        /// <param name="email"></param>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public CompanyCusModel GetBuyer(string name, string phone, string email, int customerId)
        {
            // All four values must match exactly. A buyer that differs in any one of them, such as
            // a changed phone number, is not found.
            return buyerDAL.GetAll().Where(e => e.ContractName == name && e.PhoneNumber == phone && e.Email == email && e.CustomerId == customerId).Select(e => new CompanyCusModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                CompanyAdd = e.CompanyAdd,
                CompanyName = e.CompanyName,
                CompanyTaxcode = e.CompanyTaxcode,
                ContractName = e.ContractName,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerId = e.CustomerId,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
            }).FirstOrDefault();
        }

        /// <summary>
        /// Lấy thông tin khách hàng theo mã số thuế
        /// </summary>
        /// <param name="taxcode"></param>
        /// <param name="customerid"></param>
        /// <returns></returns>
        public CompanyCusModel GetBuyer(string taxcode, int customerid)
        {
            // The tax code match is exact here, unlike GetCompanyByTaxCode, which uses a substring
            // test.
            return buyerDAL.GetAll().Where(e => e.CompanyTaxcode == taxcode && e.CustomerId == customerid).Select(e => new CompanyCusModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                CompanyAdd = e.CompanyAdd,
                CompanyName = e.CompanyName,
                CompanyTaxcode = e.CompanyTaxcode,
                ContractName = e.ContractName,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerId = e.CustomerId,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
            }).FirstOrDefault();
        }

        /// <summary>
        /// Lấy thông tin khách hàng từ mã số thuế
        /// </summary>
        /// <param name="taxcode"></param>
        /// <returns></returns>
        public CompanyCusModel GetCompany(string taxcode)
        {
            // Searches the buyers of every customer by exact tax code and returns the first hit.
            // CustomerId in the result shows which seller owns it.
            return buyerDAL.GetAll().Where(e => e.CompanyTaxcode == taxcode).Select(e => new CompanyCusModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                CompanyAdd = e.CompanyAdd,
                CompanyName = e.CompanyName,
                CompanyTaxcode = e.CompanyTaxcode,
                ContractName = e.ContractName,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerId = e.CustomerId,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
            }).FirstOrDefault();
        }


        public void DeleteMultiCompanyCus(long[] Ids)
        {
            // Deletes every buyer whose id is in Ids, whatever customer owns it, with no existence
            // check. An empty array deletes nothing.
            buyerDAL.Delete(e => Ids.Contains(e.Id));
            SaveChanges();
        }

        /// <summary>
        /// Tìm kiếm thông tin khách hàng
        /// </summary>
        /// <param name="customerName"></param>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public IQueryable<CompanyCusModel> GetCompanies(string customerName, int customerId)
        {
            // Substring match on ContractName within one customer. The query is returned
            // unexecuted.
            return buyerDAL.GetAll().Where(e => e.ContractName.Contains(customerName) && e.CustomerId == customerId).Select(e => new CompanyCusModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                CompanyAdd = e.CompanyAdd,
                CompanyName = e.CompanyName,
                CompanyTaxcode = e.CompanyTaxcode,
                ContractName = e.ContractName,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerId = e.CustomerId,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
            });
        }

        public void UpdateCompany(CompanyCusModel model, int customerId, int userId)
        {
            // The buyer must belong to customerId. Otherwise BusinessException is thrown and
            // nothing is saved.
            var buyer = buyerDAL.GetAll().FirstOrDefault(e => e.Id == model.Id && e.CustomerId == customerId);
            if (buyer == null)
            {
                throw new BusinessException("Không tìm thấy thông tin khách hàng để cập nhật");
            }
            // CreateBy and CreateDate keep their stored values. Only the contact, company and bank
            // fields plus ModifiedBy and ModifiedDate change.
            buyer.Email = model.Email;
            buyer.AccBank = model.AccBank;
            buyer.Bank = model.Bank;
            buyer.CompanyAdd = model.CompanyAdd;
            buyer.CompanyName = model.CompanyName;
            buyer.CompanyTaxcode = model.CompanyTaxcode;
            buyer.ContractName = model.ContractName;
            buyer.Fax = model.Fax;
            buyer.ModifiedBy = userId;
            buyer.ModifiedDate = Now;
            buyer.PhoneNumber = model.PhoneNumber;

            buyerDAL.Update(buyer);
            SaveChanges();
        }


        public void UpdateListCompany(List<CompanyCusModel> models, int customerId, int userId)
        {
            // Duplicate ids are removed so the Contains list holds each id once. Duplicate models
            // still reach the loop below, and a later one overwrites an earlier one on the same
            // entity.
            var buyerIds = models.Select(e => e.Id).Distinct().ToArray(); // lọc bỏ trùng
            // One query loads only the buyers owned by customerId. A model whose id is unknown or
            // belongs to another customer finds no buyer and is skipped silently.
            var listbuyer = buyerDAL.GetAll().Where(e => e.CustomerId == customerId && buyerIds.Contains(e.Id)).ToList();
            foreach (var model in models)
            {
                var buyer = listbuyer.FirstOrDefault(e => e.Id == model.Id);
                if (buyer != null)
                {
                    buyer.Email = model.Email;
                    buyer.AccBank = model.AccBank;
                    buyer.Bank = model.Bank;
                    buyer.CompanyAdd = model.CompanyAdd;
                    buyer.CompanyName = model.CompanyName;
                    buyer.CompanyTaxcode = model.CompanyTaxcode;
                    buyer.ContractName = model.ContractName;
                    buyer.Fax = model.Fax;
                    buyer.ModifiedBy = userId;
                    buyer.ModifiedDate = Now;
                    buyer.PhoneNumber = model.PhoneNumber;
                    buyerDAL.Update(buyer);
                    // SaveChanges runs once per matched model, so each update is written before
                    // the next model is applied.
                    SaveChanges();
                }
            }
        }

        /// <summary>
        /// Import path. Each row is matched against the customer's existing buyers by tax code and
        /// company name together. A match is updated in place; otherwise a new buyer is added.
        /// </summary>
        public void UpdateListCompany(List<ImportCompanyCusModel> models, int customerId, int userId)
        {
            // All buyers of the customer are loaded into memory once. Buyers inserted during the
            // loop are not added to this list, so two import rows with the same tax code and
            // company name both create new buyers.
            var listbuyer = buyerDAL.GetAll().Where(e => e.CustomerId == customerId).ToList();
            foreach (var model in models)
            {
                // The comparison runs in memory with C# string equality, so it is case-sensitive:
                // "ABC Co" and "abc co" count as different companies.
                var buyer = listbuyer.FirstOrDefault(e => e.CompanyTaxcode == model.Ma_so_thue && e.CompanyName == model.Ten_cong_ty);
                if (buyer == null)
                {
                    buyer = new tblCompanyCus();
                    buyer.CompanyTaxcode = model.Ma_so_thue;
                    buyer.ContractName = model.Ten_khach_hang;
                    buyer.CompanyName = model.Ten_cong_ty;
                    buyer.CompanyAdd = model.Dia_chi;
                    buyer.PhoneNumber = model.So_dien_thoai;
                    buyer.Email = model.Email;
                    buyer.AccBank = model.TK_ngan_hang;
                    buyer.Bank = model.Ten_ngan_hang;
                    buyer.CreateBy = userId;
                    buyer.CustomerId = customerId;
                    // New buyers get CreateBy and CreateDate, while ModifiedBy and ModifiedDate
                    // are left unassigned. Fax is not among the import fields.
                    buyer.CreateDate = Now;

                    buyerDAL.Add(buyer);
                    SaveChanges();
                }
                else
                {
                    buyer.Email = model.Email;
                    buyer.AccBank = model.TK_ngan_hang;
                    buyer.Bank = model.Ten_ngan_hang;
                    buyer.CompanyAdd = model.Dia_chi;
                    buyer.CompanyName = model.Ten_cong_ty;
                    buyer.CompanyTaxcode = model.Ma_so_thue;
                    buyer.ContractName = model.Ten_khach_hang;
                    // Existing buyers keep CreateBy and CreateDate and get ModifiedBy and
                    // ModifiedDate instead. Fax keeps its stored value.
                    buyer.ModifiedBy = userId;
                    buyer.ModifiedDate = Now;
                    buyer.CustomerId = customerId;
                    buyer.PhoneNumber = model.So_dien_thoai;
                    buyerDAL.Update(buyer);
                    SaveChanges();
                }

            }
        }


        public List<CompanyCusModel> GetListCustomer(int CustomerId)
        {
            // Returns the customer's buyers without Id, CustomerId, CreateBy or CreateDate in the
            // projection. Those properties keep their default values in each model.
            return buyerDAL.GetAll().Where(e => e.CustomerId == CustomerId).Select(e => new CompanyCusModel
            {
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                CompanyAdd = e.CompanyAdd,
                CompanyName = e.CompanyName,
                CompanyTaxcode = e.CompanyTaxcode,
                ContractName = e.ContractName,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber
            }).ToList();
        }

        public void InsertListCompany(List<CompanyCusModel> models, int customerId, int userId)
        {
            // Each model becomes a new buyer under customerId with no duplicate check, and
            // SaveChanges runs after each one. The audit fields written are ModifiedBy and
            // ModifiedDate; CreateBy and CreateDate are not assigned.
            foreach (var model in models)
            {
                var buyer = new tblCompanyCus();
                buyer.Email = model.Email;
                buyer.AccBank = model.AccBank;
                buyer.Bank = model.Bank;
                buyer.CompanyAdd = model.CompanyAdd;
                buyer.CompanyName = model.CompanyName;
                buyer.CompanyTaxcode = model.CompanyTaxcode;
                buyer.ContractName = model.ContractName;
                buyer.Fax = model.Fax;
                buyer.ModifiedBy = userId;
                buyer.ModifiedDate = Now;
                buyer.PhoneNumber = model.PhoneNumber;
                buyer.CustomerId = customerId;
                buyerDAL.Add(buyer);
                SaveChanges();
            }
        }



        /// <summary>
        /// Inserts one buyer and returns its id, read after SaveChanges. Unlike
        /// InsertCompanyCustomer, it copies Fax and returns the id instead of writing it into the
        /// model.
        /// </summary>
        public long InsertCompany(CompanyCusModel model, int customerId, int userId)
        {
            var buyer = new tblCompanyCus();
            buyer.Email = model.Email;
            buyer.AccBank = model.AccBank;
            buyer.Bank = model.Bank;
            buyer.CompanyAdd = model.CompanyAdd;
            buyer.CompanyName = model.CompanyName;
            buyer.CompanyTaxcode = model.CompanyTaxcode;
            buyer.ContractName = model.ContractName;
            buyer.Fax = model.Fax;
            buyer.CreateBy = userId;
            buyer.CreateDate = Now;
            buyer.PhoneNumber = model.PhoneNumber;
            buyer.CustomerId = customerId;
            buyerDAL.Add(buyer);
            SaveChanges();
            return buyer.Id;
        }

        public CompanyCusModel GetCompanyByTaxCode(string taxCode, int customerId)
        {
            // The tax code is a substring test, so "0101" also matches "0101234567" and "990101".
            // With several matches, FirstOrDefault picks one with no ordering.
            return buyerDAL.GetAll().Where(e => e.CompanyTaxcode.Contains(taxCode) && e.CustomerId == customerId).Select(e => new CompanyCusModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                CompanyAdd = e.CompanyAdd,
                CompanyName = e.CompanyName,
                CompanyTaxcode = e.CompanyTaxcode,
                ContractName = e.ContractName,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerId = e.CustomerId,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
            }).FirstOrDefault();
        }

        public List<CompanyCusModel> GetTopByTaxcode(string taxCode, int customerId, string name)
        {
            // Returns at most ten of the customer's buyers. A blank taxCode or name skips that
            // filter, and when both are given, both must match as substrings.
            var query = buyerDAL.GetAll().Where(e => e.CustomerId == customerId);
            if (!string.IsNullOrWhiteSpace(taxCode))
            {
                query = query.Where(e => e.CompanyTaxcode.Contains(taxCode));
            }
            if (!string.IsNullOrWhiteSpace(name))
            {
                query = query.Where(e => e.CompanyName.Contains(name));
            }
            // Take(10) runs before the projection and with no OrderBy. When more than ten rows
            // match, which ten come back is left to the database.
            query = query.Take(10);
            return query.Select(e => new CompanyCusModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                CompanyAdd = e.CompanyAdd,
                CompanyName = e.CompanyName,
                CompanyTaxcode = e.CompanyTaxcode,
                ContractName = e.ContractName,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerId = e.CustomerId,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
            }).ToList();
        }
        /// <summary>
        /// Same paging scheme as GetListSeller: page 3 with PageSize 10 skips 20 rows and takes 10.
        /// The tax code filter is a substring test.
        /// </summary>
        public List<CompanyCusModel> GetCompanyCus(int page, int PageSize, out int total, string Taxcode, int customerId)
        {
            var taxCode2 = Taxcode;
            var query = buyerDAL.GetAll().Where(e => e.CustomerId == customerId);
            if (!string.IsNullOrWhiteSpace(taxCode2))
            {
                query = query.Where(e => e.CompanyTaxcode.Contains(taxCode2));
            }
            // total is the match count before Skip and Take. The OrderBy(Id) that follows fixes
            // the row order across pages.
            total = query.Count();
            query = query.OrderBy(e => e.Id);
            query = query.Skip((page - 1) * PageSize);
            query = query.Take(PageSize);
            return query.Select(e => new CompanyCusModel
            {
                Id = e.Id,
                Email = e.Email,
                AccBank = e.AccBank,
                Bank = e.Bank,
                CompanyAdd = e.CompanyAdd,
                CompanyName = e.CompanyName,
                CompanyTaxcode = e.CompanyTaxcode,
                ContractName = e.ContractName,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerId = e.CustomerId,
                Fax = e.Fax,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                PhoneNumber = e.PhoneNumber,
            }).ToList();
        }


        public void DeleteCompanyCus(int Id)
        {
            // Existence is checked by id only, and BusinessException is thrown for an unknown id.
            // The delete does not look at the owning customer.
            if(buyerDAL.GetAll().Where(e=>e.Id == Id).FirstOrDefault() == null)
            {
                throw new BusinessException("Không tìm thấy khách hàng");
            }
            buyerDAL.Delete(e => e.Id == Id);
            SaveChanges();
        }

        public CoQuanThueModel GetCQT(string Id)
        {
            // Returns one tax authority by its string Id, or null when none matches.
            return CQTDAL.GetAll().Where(e => e.Id == Id).Select(e => new CoQuanThueModel
            {
                Id = e.Id,
                ParentId = e.ParentId,
                Name = e.Name,
            }).FirstOrDefault();
        }

        public CoQuanThueModel GetParentCQT(string ParentId)
        {
            // Filters on Id with the given value. Passing the ParentId of a node from GetCQT
            // therefore returns that node's parent, and repeated calls walk up the hierarchy.
            return CQTDAL.GetAll().Where(e => e.Id == ParentId).Select(e => new CoQuanThueModel
            {
                Id = e.Id,
                ParentId = e.ParentId,
                Name = e.Name,
            }).FirstOrDefault();
        }

        public List<CoQuanThueModel> GetListCoQuanThue()
        {
            // Loads the whole tax authority table, in no set order.
            return CQTDAL.GetAll().Select(e => new CoQuanThueModel
            {
                Id = e.Id,
                ParentId = e.ParentId,
                Name = e.Name,
            }).ToList();
        }

        public List<InquiryModel> GetAllInquiry()
        {
            // Loads every inquiry for every tax code, unordered.
            return InquiryDAL.GetAll().Select(e => new InquiryModel
            {
                Id = e.Id,
                Type = e.Type,
                Status = e.Status,
                Reason = e.Reason,
                Document = e.Document,
                Phonenumber = e.Phonenumber,
                Name = e.Name,
                TaxCode = e.TaxCode,
                CreateDate = e.CreateDate,
                ProcessDate = e.ProcessDate
            }).ToList();
        }
        public List<InquiryModel> GetAllInquiryByTaxCode(string TaxCode)
        {
            // Exact tax code match, returning all of that tax code's inquiries, unordered.
            return InquiryDAL.GetAll().Where(e => e.TaxCode == TaxCode).Select(e => new InquiryModel
            {
                Id = e.Id,
                Type = e.Type,
                Status = e.Status,
                Reason = e.Reason,
                Document = e.Document,
                Phonenumber = e.Phonenumber,
                Name = e.Name,
                TaxCode = e.TaxCode,
                CreateDate = e.CreateDate,
                ProcessDate = e.ProcessDate
            }).ToList();
        }

        public void AddInquiry(InquiryModel data)
        {
            // Every field is copied from the caller, including Status, CreateDate and ProcessDate.
            // Nothing is defaulted here.
            var Inquiry = new Inquiry();
            Inquiry.Type = data.Type;
            Inquiry.Status = data.Status;
            Inquiry.Reason = data.Reason;
            Inquiry.Document = data.Document;
            Inquiry.Phonenumber = data.Phonenumber;
            Inquiry.Name = data.Name;
            Inquiry.TaxCode = data.TaxCode;
            Inquiry.CreateDate = data.CreateDate;
            Inquiry.ProcessDate = data.ProcessDate;
            InquiryDAL.Add(Inquiry);
            SaveChanges();
        }

        public void UpdateProcessedInquiry(int Id, string TaxCode)
        {
            // Both Id and TaxCode must match, so an id filed under another tax code is not found.
            // A miss throws BusinessException before any change.
            var Inquiry = InquiryDAL.GetAll().Where(e => e.Id == Id && e.TaxCode == TaxCode).FirstOrDefault();
            if (Inquiry == null) { throw new BusinessException("Không tìm thấy yêu cầu cần xử lý !"); }
            // Status becomes InquiryStatus.XulyRoi. ProcessDate is stamped with
            // System.DateTime.Now directly, not with the Now property used elsewhere in this
            // class.
            Inquiry.Status = (int)Einvoince.Domain.Enum.InquiryStatus.XulyRoi;
            Inquiry.ProcessDate = System.DateTime.Now;
            InquiryDAL.Update(Inquiry);
            SaveChanges();
        }



        public List<ListTaxcode> GetListCustomerTaxcode()
        {
            // Seller rows outside SellerSatus.注销 carry their own Id as both Id and CustomerId,
            // with BranchId 0 and isBranch 0.
            var query1 = customerDAL.GetAll().Where(s => s.Status != (int)Einvoince.Domain.Enum.SellerSatus.注销).Select(e => new ListTaxcode
            {
                Id = e.Id,
                Taxcode = e.Taxcode,
                Name = e.Name,
                BranchId = 0,
                CustomerId = e.Id,
                isBranch = 0
            });
            // Branch rows outside BranchStatus.注销 get Id set to the branch id times 9999; for
            // example, branch 3 becomes 29997. BranchId holds the real branch id, CustomerID the
            // owning seller, and isBranch is 1.
            var query2 = BranchDAL.GetAll().Where(s => s.Status != (int)Einvoince.Domain.Enum.BranchStatus.注销).Select(e => new ListTaxcode
            {
                Id = e.Id * 9999,
                Taxcode = e.Taxcode,
                Name = e.Name,
                BranchId = e.Id,
                CustomerId = e.CustomerID,
                isBranch = 1
            });

            // Union drops rows that are identical in every field, then GroupBy keeps one row per
            // tax code. A seller and a branch sharing a code therefore appear once, and no
            // ordering decides which of them survives. The final list is sorted by tax code.
            return query1.Union(query2).GroupBy(x => x.Taxcode).Select(x => x.FirstOrDefault()).OrderBy(s => s.Taxcode).ToList();
        }

        public CustomerModel GetCustomerByTaxCode(string taxcode)
        {
            // Only Id, Name and Taxcode are filled. The tax code is matched exactly with no status
            // filter.
            return customerDAL.GetAll().Where(info => info.Taxcode == taxcode).Select(e => new CustomerModel
            {
                Id = e.Id,
                Name = e.Name,
                Taxcode = e.Taxcode
            }).FirstOrDefault();
        }
        public BranchModel GetBrachByTaxCode(string taxcode)
        {
            // The branch counterpart of GetCustomerByTaxCode: exact tax code, any status, with
            // only Id, Name and Taxcode filled.
            return BranchDAL.GetAll().Where(info => info.Taxcode == taxcode).Select(e => new BranchModel
            {
                Id = e.Id,
                Name = e.Name,
                Taxcode = e.Taxcode
            }).FirstOrDefault();
        }

        /// <summary>
        /// Returns a deferred, newest-first query over the customer's buyers, filtered by a tax
        /// code substring and an optional exact id. A skip or take of zero or less applies nothing.
        /// For example, skip 20 with take 10 returns the 21st to 30th rows by descending id, and
        /// take 0 returns every row after the skip.
        /// </summary>
        public IQueryable<CompanyCusModel> GetCompanyCusWithPaging(out int total, int skip = 0, int take = 0, int customerID = 0, string taxcode = "", int id = 0)
        {
            var query = buyerDAL.GetAll().Where(e => e.CustomerId == customerID);

            if (!string.IsNullOrWhiteSpace(taxcode))
            {
                query = query.Where(e => e.CompanyTaxcode.Contains(taxcode));
            }

            if (id > 0)
            {
                query = query.Where(e => e.Id == id);
            }
            var result = query.Select(companyCustomer => new CompanyCusModel
            {
                Id = companyCustomer.Id,
                Email = companyCustomer.Email,
                AccBank = companyCustomer.AccBank,
                Bank = companyCustomer.Bank,
                CompanyAdd = companyCustomer.CompanyAdd,
                CompanyName = companyCustomer.CompanyName,
                CompanyTaxcode = companyCustomer.CompanyTaxcode,
                ContractName = companyCustomer.ContractName,
                CreateBy = companyCustomer.CreateBy,
                CreateDate = companyCustomer.CreateDate,
                CustomerId = companyCustomer.CustomerId,
                Fax = companyCustomer.Fax,
                ModifiedBy = companyCustomer.ModifiedBy,
                ModifiedDate = companyCustomer.ModifiedDate,
                PhoneNumber = companyCustomer.PhoneNumber,
            });
            // Ordering is applied before Skip and Take, so paging follows descending Id.
            result = result.OrderByDescending(e => e.Id);
            // total runs its count query immediately and covers all filtered rows before skip and
            // take. The returned page runs later, when the caller enumerates it.
            total = result.Select(e => e.Id).Count();

            if (skip > 0)
            {
                result = result.Skip(skip);
            }

            if (take > 0)
            {
                result = result.Take(take);
            }
            return result;
        }

        public void DeleteCompanyCustomers(int customerId = 0, long[] ids = null)
        {
            // Throws only when none of the ids belong to this customer. If some match, those are
            // deleted and the other ids are ignored.
            if (!buyerDAL.GetAll().Where(e => ids.Contains(e.Id) && e.CustomerId == customerId).Any())
            {
                throw new BusinessException("Không tìm thấy thông tin khách hàng");
            }
            // Uses the same predicate as the check, so buyers of other customers are not deleted
            // even when their ids are listed.
            buyerDAL.Delete(e => ids.Contains(e.Id) && e.CustomerId == customerId);
            SaveChanges();
        }

        public void InsertCompanyCustomer(CompanyCusModel model, int customerId = 0, int userId = 0)
        {
            // Fax is not copied. CreateBy and CreateDate come from userId and Now, and the new id
            // is written into model.Id after SaveChanges.
            var buyer = new tblCompanyCus();
            buyer.Email = model.Email;
            buyer.AccBank = model.AccBank;
            buyer.Bank = model.Bank;
            buyer.CompanyAdd = model.CompanyAdd;
            buyer.CompanyName = model.CompanyName;
            buyer.CompanyTaxcode = model.CompanyTaxcode;
            buyer.ContractName = model.ContractName;
            buyer.CreateBy = userId;
            buyer.CreateDate = Now;
            buyer.PhoneNumber = model.PhoneNumber;
            buyer.CustomerId = customerId;
            buyerDAL.Add(buyer);
            SaveChanges();
            model.Id = buyer.Id;
        }

        public void UpdateCompanyCustomer(CompanyCusModel model, int customerId = 0, int userId = 0)
        {
            // The buyer must belong to customerId, or BusinessException is thrown. Unlike
            // UpdateCompany, Fax is not updated here.
            var buyer = buyerDAL.GetAll().FirstOrDefault(e => e.Id == model.Id && e.CustomerId == customerId);
            if (buyer == null)
            {
                throw new BusinessException("Không tìm thấy thông tin khách hàng");
            }
            buyer.Email = model.Email;
            buyer.AccBank = model.AccBank;
            buyer.Bank = model.Bank;
            buyer.CompanyAdd = model.CompanyAdd;
            buyer.CompanyName = model.CompanyName;
            buyer.CompanyTaxcode = model.CompanyTaxcode;
            buyer.ContractName = model.ContractName;
            buyer.ModifiedBy = userId;
            buyer.ModifiedDate = Now;
            buyer.PhoneNumber = model.PhoneNumber;
            buyerDAL.Update(buyer);
            SaveChanges();
        }

        public IQueryable<BranchModel> GetBranchesForUserReport(List<int?> customerIdsParent = null, List<int?> CustomerIdsHaveBranch = null, List<int?> branchIds = null)
        {
            // Branches in BranchStatus.注销 are always excluded. A non-empty customerIdsParent
            // restricts by customer and takes priority over the other lists. Otherwise, a
            // non-empty CustomerIdsHaveBranch restricts to those customers and also to the ids in
            // branchIds. When both lists are null or empty, every remaining branch is returned.
            var query = BranchDAL.GetAll().Where(e => e.Status != (int)Einvoince.Domain.Enum.BranchStatus.注销);
            if (customerIdsParent != null && customerIdsParent.Count > 0)
            {
                query = query.Where(e => customerIdsParent.Contains(e.CustomerID));
            }
            else if (CustomerIdsHaveBranch != null && CustomerIdsHaveBranch.Count > 0)
            {
                query = query.Where(e => CustomerIdsHaveBranch.Contains(e.CustomerID) && branchIds.Contains(e.Id));
            }
            return query.Select(branch => new BranchModel
            {
                Id = branch.Id,
                CustomerID = branch.CustomerID,
                AccBank = branch.AccBank,
                Address = branch.Address,
                Bank = branch.Bank,
                CreateBy = branch.CreateBy,
                CreateDate = branch.CreateDate,
                Email = branch.Email,
                Fax = branch.Fax,
                ModifiedBy = branch.ModifiedBy,
                ModifiedDate = branch.ModifiedDate,
                Name = branch.Name,
                PhoneNumber = branch.PhoneNumber,
                Status = branch.Status,
                Taxcode = branch.Taxcode,
                Website = branch.Website,
            });
        }

    }


}
