/*
 * Manages user accounts, login checks, password resets, role strings, role groups, report tax-code
 * lists and a customer status field, all through DAL objects that share one DatabaseFactory.
 * Writes are staged through one or more DALs and committed by a single SaveChanges at the end of
 * each method. Password checks compare the stored Password with MD5.Encrypt of the user name
 * joined to the password, and several writers store that same form. Roles are comma-separated
 * role-ID strings, kept both on the user and on the user's role group. After group and user role
 * changes, UserCachingProvider is refreshed with the new role IDs.
 */
using System.Linq;
using System.Collections.Generic;
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.Service.Cache;
using Library;
using System;
using Library.Encryption;
using System.Data.SqlClient;

namespace Einvoince.Service
{
    /// <summary>
    /// Business layer over the user, customer, confirm-email, role, role-group, membership, branch
    /// and report-tax-code tables; each method loads entities, changes them and calls SaveChanges
    /// once.
    /// </summary>
    public class UserBLL : BLLBase
    {
        private string strCon = CGlobal.ConnectionString;
        private ItblUserDAL userDAL;
        private ItblCustomerDAL customerDAL;
        private ItblConfirmEmailDAL confirmEmailDAL;
        private IRoleDAL roleDAL;
        private IRoleGroupDAL roleGroupDAL;
        private IRoleGroupUserDAL roleGroupUserDAL;
        private ItblBranchDAL branchDAL;
        private IUserReportTaxcodeDAL UserReportTaxcodeDAL;

        public UserBLL(string connectionString = "")
            : base(connectionString)
        {
            // Every DAL gets the same DatabaseFactory from BLLBase, so a method can stage changes
            // through several DALs and then call SaveChanges once to commit them.
            userDAL = new tblUserDAL(this.DatabaseFactory);
            customerDAL = new tblCustomerDAL(this.DatabaseFactory);
            confirmEmailDAL = new tblConfirmEmailDAL(this.DatabaseFactory);
            roleDAL = new RoleDAL(this.DatabaseFactory);
            roleGroupDAL = new RoleGroupDAL(this.DatabaseFactory);
            roleGroupUserDAL = new RoleGroupUserDAL(this.DatabaseFactory);
            branchDAL = new tblBranchDAL(this.DatabaseFactory);
            UserReportTaxcodeDAL = new UserReportTaxcodeDAL(this.DatabaseFactory);
        }

        public int ValidateUser(string userName, string password)
        {
            // Only Password and Status are read; the first row with the exact user name is used.
            var user = userDAL.GetAll().Where(e => e.UserName == userName)
                .Select(e => new { e.Password, e.Status }).FirstOrDefault();

            // Three-way result: -1 when the user name is missing, 0 when the password does not
            // match, otherwise the stored Status value.
            if (user == null)
            {
                return -1;//tai khoan khong ton tai
            }
            // The stored form is MD5.Encrypt of the user name followed by the raw password, with
            // no separator, so every writer must build the same concatenation for a later check to
            // match.
            string passwordHashed = MD5.Encrypt(userName + password);
            if (user.Password != passwordHashed)
            {
                return 0;
            }
            return user.Status;
        }
        public UserModel GetUserById(int userId)
        {
            // Builds a UserModel projection inside the query and returns the first match by Id, or
            // null when none exists; unlike the lookups below it also copies Roles.
            return userDAL.GetAll()
              .Where(info => info.Id == userId).Select(info => new UserModel
              {
                  Id = info.Id,
                  CustomerId = info.CustomerId,
                  UserName = info.UserName,
                  FullName = info.FullName,
                  BranchId = info.BranchId,
                  LockReason = info.LockReason,
                  LockImage = info.LockImage,
                  AgencyId = info.AgencyId,
                  CreateBy = info.CreateBy,
                  CreateDate = info.CreateDate,
                  Email = info.Email,
                  EncodeId = info.Email,
                  ErrorCount = info.ErrorCount,
                  GroupId = info.GroupId,
                  Img = info.Img,
                  Ipconfig = info.Ipconfig,
                  LastLogin = info.LastLogin,
                  ModifiedBy = info.ModifiedBy,
                  ModifiedDate = info.ModifiedDate,
                  PageSize = info.PageSize,
                  Password = info.Password,
                  Perpage = info.Perpage,
                  Phone = info.Phone,
                  SessionKey = info.SessionKey,
                  Status = info.Status,
                  Sysuser = info.Sysuser,
                  UserType = info.UserType,
                  Roles = info.Roles
              }).FirstOrDefault();
        }

        public List<UserModel> GetUserByCustomerId(int customerid)
        {
            // Returns every user whose CustomerId equals the argument, or an empty list; Roles is
            // not copied here.
            return userDAL.GetAll()
              .Where(info => info.CustomerId == customerid).Select(info => new UserModel
              {
                  Id = info.Id,
                  CustomerId = info.CustomerId,
                  UserName = info.UserName,
                  FullName = info.FullName,
                  BranchId = info.BranchId,
                  LockReason = info.LockReason,
                  LockImage = info.LockImage,
                  AgencyId = info.AgencyId,
                  CreateBy = info.CreateBy,
                  CreateDate = info.CreateDate,
                  Email = info.Email,
                  EncodeId = info.Email,
                  ErrorCount = info.ErrorCount,
                  GroupId = info.GroupId,
                  Img = info.Img,
                  Ipconfig = info.Ipconfig,
                  LastLogin = info.LastLogin,
                  ModifiedBy = info.ModifiedBy,
                  ModifiedDate = info.ModifiedDate,
                  PageSize = info.PageSize,
                  Password = info.Password,
                  Perpage = info.Perpage,
                  Phone = info.Phone,
                  SessionKey = info.SessionKey,
                  Status = info.Status,
                  Sysuser = info.Sysuser,
                  UserType = info.UserType
              }).ToList();
        }
        public UserModel GetUserByTaxCode(string taxcode)
        {
            // Looks the user up by UserName, the same column other methods here match tax codes
            // against; returns null when nothing matches.
            return userDAL.GetAll()
              .Where(info => info.UserName == taxcode).Select(info => new UserModel
              {
                  Id = info.Id,
                  CustomerId = info.CustomerId,
                  UserName = info.UserName,
                  FullName = info.FullName,
                  BranchId = info.BranchId,
                  LockReason = info.LockReason,
                  LockImage = info.LockImage,
                  AgencyId = info.AgencyId,
                  CreateBy = info.CreateBy,
                  CreateDate = info.CreateDate,
                  Email = info.Email,
                  EncodeId = info.Email,
                  ErrorCount = info.ErrorCount,
                  GroupId = info.GroupId,
                  Img = info.Img,
                  Ipconfig = info.Ipconfig,
                  LastLogin = info.LastLogin,
                  ModifiedBy = info.ModifiedBy,
                  ModifiedDate = info.ModifiedDate,
                  PageSize = info.PageSize,
                  Password = info.Password,
                  Perpage = info.Perpage,
                  Phone = info.Phone,
                  SessionKey = info.SessionKey,
                  Status = info.Status,
                  Sysuser = info.Sysuser,
                  UserType = info.UserType
              }).FirstOrDefault();
        }
        //Lock user
        public void LockUser(int userId, int LockId, string reasons, byte[] imageData = null)
        {
            // LockId selects the account to lock, while userId is only written to ModifiedBy as
            // the actor.
            tblUser user = userDAL.GetAll().Where(e => e.Id == LockId).FirstOrDefault();


            if (user != null)
            {
                // An account that already has Status 2 is left exactly as it is: no reason, image
                // or modifier change is written.
                if (user.Status == 2)//Xac nhan khach hang set user bao trì thì admin ko được phép set thanh bao tri
                    return;

                // The new reason is appended straight onto the old text with no separator, e.g.
                // existing "A" plus "B" gives "AB".
                user.LockReason = user.LockReason + reasons;
                // Status 2 is the value this method uses for the locked state.
                user.Status = 2;             
                user.ModifiedBy = userId;
                user.ModifiedDate = Now;
                // A null image keeps any previous LockImage instead of clearing it.
                if (imageData != null)
                {
                    user.LockImage = imageData;
                }
                userDAL.Update(user);
                SaveChanges();
            }
        }

        // update user
        public void UpdateUserIdByTaxcode(string taxcode, int userid)
        {
            // All three lookups run up front; a customer whose Taxcode matches wins over a user
            // account named by the tax code.
            tblCustomer customer = customerDAL.GetAll().FirstOrDefault(e => e.Taxcode.Equals(taxcode));
            tblUser customerUser = userDAL.GetAll().FirstOrDefault(e => e.UserName.Equals(taxcode));
            tblUser user = userDAL.GetAll().Where(e => e.Id == userid).FirstOrDefault();
            // First case: the tax code belongs to a customer, so the target user is attached
            // straight to that customer's Id.
            if (customer != null && user != null)
            {
                user.CustomerId = customer.Id;
                userDAL.Update(user);
                SaveChanges();
                return;
            }
            else if (customerUser != null && user != null)
            {
                // Both the account named by the tax code and the target user must have UserType 5,
                // or the move is refused.
                if (customerUser.UserType != 5 || user.UserType != 5)
                {
                    throw new BusinessException("Tài khoản không được phép set User");
                }
                user.CustomerId = customerUser.CustomerId;
                userDAL.Update(user);
                SaveChanges();
                return;
            }
            // Reached when the target user is missing or neither the customer nor a user account
            // matches the tax code.
            throw new BusinessException("Không tồn tại MST");
        }

        public void UpdateEmail(string TaxCode, string Email)
        {
            // The account is found by UserName equal to the tax code, and the customer by Taxcode,
            // so both records carry the same email afterwards.
            var user = userDAL.GetAll().Where(e => e.UserName.Equals(TaxCode)).FirstOrDefault();
            if (user == null)
                throw new BusinessException("Không tồn tại User đó");
            user.Email = Email;
            userDAL.Update(user);
            // SaveChanges is reached only when both the user and the customer exist; otherwise the
            // exception is thrown first.
            var customer = customerDAL.GetAll().Where(e => e.Taxcode.Equals(TaxCode)).FirstOrDefault();
            if (customer == null)
                throw new BusinessException("Không tồn tại khách hàng đó");
            customer.ContactEmail = Email;
            customerDAL.Update(customer);
            SaveChanges();
        }
        // update password
        public string GetTaxCodeByCode(string code)
        {
            // The Email column of a confirm-email row holds the tax code (see InsertConfirmEmail),
            // so this maps a confirmation code back to its tax code, or null when the code is
            // unknown.
            return confirmEmailDAL.GetAll().Where(e => e.Code.Equals(code)).Select(e => e.Email).FirstOrDefault();
        }
        public void InsertConfirmEmail(string code, string taxcode)
        {
            // Removes the first existing row for this tax code before adding the new one, so a
            // fresh code replaces the earlier one for that tax code.
            tblConfirmEmail cf = confirmEmailDAL.GetAll().FirstOrDefault(e => e.Email == taxcode);
            if (cf != null)
            {
                confirmEmailDAL.Delete(cf);
            }
            tblConfirmEmail confirm = new tblConfirmEmail();
            confirm.Code = code;
            confirm.Email = taxcode;
            confirmEmailDAL.Add(confirm);
            SaveChanges();
        }
        public string CheckCode(string code)
        {
            // Same lookup as GetTaxCodeByCode, using == instead of Equals; returns null for an
            // unknown code.
            return confirmEmailDAL.GetAll().Where(e => e.Code == code).Select(e => e.Email).FirstOrDefault();
        }
        public void UpdatePassword(string password, string taxcode)
        {
            // The stored UserName is trimmed before comparing, but the taxcode argument is not, so
            // the caller must pass it without surrounding spaces.
            var user = userDAL.GetAll().Where(e => e.UserName.Trim().Equals(taxcode)).FirstOrDefault();
            if (user != null)
            {
                // The password is stored exactly as passed; no encoding happens in this method, so
                // the caller must supply the stored form.
                user.Password = password;
                userDAL.Update(user);
                // Every confirm-email row for this tax code is removed together with the password
                // change, so a used code no longer resolves through CheckCode.
                confirmEmailDAL.Delete(e => e.Email == taxcode);
                SaveChanges();
            }
            else
            {
                throw new BusinessException("Không tìm thấy mã số thuế " + taxcode);
            }
        }

        public void UpdateUser(int Id, int UserId, string Password = "", bool clearReason = false)
        {
            // The Id must belong to an existing user; there is no null check before the fields are
            // written.
            var user = userDAL.GetAll().FirstOrDefault(e => e.Id == Id);
            // An empty or null Password keeps the current one; otherwise both the user name and
            // the new password are trimmed before encoding, e.g. " abc " becomes "abc".
            if (!String.IsNullOrEmpty(Password))
            {
                user.Password = MD5.Encrypt(user.UserName.Trim() + Password.Trim());
            }
            if (clearReason)
            {
                user.LockReason = string.Empty;
            }
            // This overload always sets Status to 1, so calling it also reverses the Status 2 set
            // by LockUser.
            user.Status = 1;
            user.ModifiedBy = UserId;
            user.ModifiedDate = Now;
            userDAL.Update(user);
            SaveChanges();
        }
        public void UpdateUser(UserModel model, int userId = 0)
        {
            // Overwrites the listed fields from the model, including Password as given; UserName,
            // LockReason, LockImage and Roles are not touched, and Status is forced to 1.
            var user = userDAL.GetAll().FirstOrDefault(e => e.Id == model.Id);
            user.FullName = model.FullName;
            user.AgencyId = model.AgencyId;
            user.CustomerId = model.CustomerId;
            user.Email = model.Email;
            user.GroupId = model.GroupId;
            user.Img = model.Img;
            user.Ipconfig = model.Ipconfig;
            user.Phone = model.Phone;
            user.Status = 1;
            user.Sysuser = model.Sysuser;
            user.UserType = model.UserType;
            user.BranchId = model.BranchId;
            user.Password = model.Password;
            user.ModifiedBy = userId;
            user.ModifiedDate = Now;
            userDAL.Update(user);
            SaveChanges();
        }

        public IQueryable<UserModel> GetListUsers(int? CustomerId, int UserType = 0, string FullName = "", string UserName = "", int Status = 0, int AgencyId = 0)
        {
            // Each filter is applied only when its argument is set: CustomerId above 0, UserType
            // above 0, non-empty name texts, Status above 0, AgencyId above 0. FullName is a
            // substring match and UserName an exact match.
            var query = userDAL.GetAll();
            if (CustomerId != null && CustomerId > 0)
                query = query.Where(e => e.CustomerId == CustomerId);

            if (UserType > 0)
                query = query.Where(e => e.UserType == UserType);

            if (!string.IsNullOrEmpty(FullName))
                query = query.Where(e => e.FullName.Contains(FullName));

            if (!string.IsNullOrEmpty(UserName))
                query = query.Where(e => e.UserName == UserName);

            if (Status > 0)
                query = query.Where(e => e.Status == Status);

            if (AgencyId > 0)
                query = query.Where(e => e.AgencyId == AgencyId);

            // The query is returned unexecuted, so the caller's further filtering, sorting or
            // paging runs in the same query.
            return query
                   .Select(e => new UserModel
                   {
                       Id = e.Id,
                       AgencyId = e.AgencyId,
                       CreateBy = e.CreateBy,
                       CreateDate = e.CreateDate,
                       CustomerId = e.CustomerId,
                       Email = e.Email,
                       ErrorCount = e.ErrorCount,
                       FullName = e.FullName,
                       GroupId = e.GroupId,
                       Img = e.Img,
                       Ipconfig = e.Ipconfig,
                       LastLogin = e.LastLogin,
                       LockReason = e.LockReason,
                       ModifiedBy = e.ModifiedBy,
                       ModifiedDate = e.ModifiedDate,
                       PageSize = e.PageSize,
                       Password = e.Password,
                       Perpage = e.Perpage,
                       Phone = e.Phone,
                       SessionKey = e.SessionKey,
                       Status = e.Status,
                       Sysuser = e.Sysuser,
                       UserName = e.UserName,
                       UserType = e.UserType,
                       BranchId = e.BranchId
                   });
        }

        public IQueryable<UserModel> GetListUserByUserGroup(int page, int PageSize, out int Total, int Type, string Username, string FullName, int Status, int agencyId, int CustomerId)
        {

            // Same optional filters as GetListUsers, except that UserName is a substring match and
            // blank strings are treated as empty.
            var query = userDAL.GetAll();
            if (Type > 0)
                query = query.Where(e => e.UserType == Type);
            if (!string.IsNullOrWhiteSpace(Username))
                query = query.Where(e => e.UserName.Contains(Username));
            if (!string.IsNullOrWhiteSpace(FullName))
                query = query.Where(e => e.FullName.Contains(FullName));
            if (Status > 0)
                query = query.Where(e => e.Status == Status);
            if (agencyId > 0)
                query = query.Where(e => e.AgencyId == agencyId);
            if (CustomerId > 0)
                query = query.Where(e => e.CustomerId == CustomerId);
            // Total is counted after filtering but before paging, so it gives the full number of
            // matching rows for the pager.
            Total = query.Count();
            // Pages are 1-based and ordered by Id so pages do not overlap; e.g. page 3 with
            // PageSize 20 skips 40 rows and takes the next 20.
            query = query.OrderBy(e => e.Id).Skip((page - 1) * PageSize).Take(PageSize);
            return query      
                   .Select(e => new UserModel
                   {
                       Id = e.Id,
                       AgencyId = e.AgencyId,
                       CreateBy = e.CreateBy,
                       CreateDate = e.CreateDate,
                       CustomerId = e.CustomerId,
                       Email = e.Email,
                       ErrorCount = e.ErrorCount,
                       FullName = e.FullName,
                       GroupId = e.GroupId,
                       Img = e.Img,
                       Ipconfig = e.Ipconfig,
                       LastLogin = e.LastLogin,
                       LockReason = e.LockReason,
                       ModifiedBy = e.ModifiedBy,
                       ModifiedDate = e.ModifiedDate,
                       PageSize = e.PageSize,
                       Password = e.Password,
                       Perpage = e.Perpage,
                       Phone = e.Phone,
                       SessionKey = e.SessionKey,
                       Status = e.Status,
                       Sysuser = e.Sysuser,
                       UserName = e.UserName,
                       UserType = e.UserType,
                       BranchId = e.BranchId
                   });

          
        }

        public UserModel GetUser(long Id)
        {
            // Returns the user with that Id, including LockImage, or null when none exists.
            return userDAL.GetAll().Where(e => e.Id == Id)
                .Select(e => new UserModel
                {
                    Id = e.Id,
                    AgencyId = e.AgencyId,
                    CreateBy = e.CreateBy,
                    CreateDate = e.CreateDate,
                    CustomerId = e.CustomerId,
                    Email = e.Email,
                    ErrorCount = e.ErrorCount,
                    FullName = e.FullName,
                    GroupId = e.GroupId,
                    Img = e.Img,
                    Ipconfig = e.Ipconfig,
                    LastLogin = e.LastLogin,
                    LockReason = e.LockReason,
                    ModifiedBy = e.ModifiedBy,
                    ModifiedDate = e.ModifiedDate,
                    PageSize = e.PageSize,
                    Password = e.Password,
                    Perpage = e.Perpage,
                    Phone = e.Phone,
                    SessionKey = e.SessionKey,
                    Status = e.Status,
                    Sysuser = e.Sysuser,
                    UserName = e.UserName,
                    UserType = e.UserType,
                    BranchId = e.BranchId,
                    LockImage = e.LockImage
                }).FirstOrDefault();
        }
        public UserModel GetUserByUserName(string username)
        {
            // Left join from the user to its customer: a user with no matching customer still
            // comes back, with Address set to an empty string and allowNegativeTotal set to 0.
            return userDAL.GetAll().Where(e => e.UserName == username)
                .GroupJoin(customerDAL.GetAll(), user => user.CustomerId, customer => customer.Id, (user, _customers) => new { user, _customers })
                .SelectMany(@t => @t._customers.DefaultIfEmpty(), (@t, _customer) => new UserModel
                {
                    Id = @t.user.Id,
                    AgencyId = @t.user.AgencyId,
                    CreateBy = @t.user.CreateBy,
                    CreateDate = @t.user.CreateDate,
                    CustomerId = @t.user.CustomerId,
                    Email = @t.user.Email,
                    ErrorCount = @t.user.ErrorCount,
                    FullName = @t.user.FullName,
                    GroupId = @t.user.GroupId,
                    Img = @t.user.Img,
                    Ipconfig = @t.user.Ipconfig,
                    LastLogin = @t.user.LastLogin,
                    LockReason = @t.user.LockReason,
                    ModifiedBy = @t.user.ModifiedBy,
                    ModifiedDate = @t.user.ModifiedDate,
                    PageSize = @t.user.PageSize,
                    Password = @t.user.Password,
                    Perpage = @t.user.Perpage,
                    Phone = @t.user.Phone,
                    SessionKey = @t.user.SessionKey,
                    Status = @t.user.Status,
                    Sysuser = @t.user.Sysuser,
                    UserName = @t.user.UserName,
                    UserType = @t.user.UserType,
                    BranchId = @t.user.BranchId,
                    LockImage = @t.user.LockImage,
                    Address = _customer == null ? string.Empty : _customer.Address,
                    allowNegativeTotal = _customer == null ? 0 : _customer.allowNegativeTotal

                }).FirstOrDefault();
        }
        public UserModel GetByUserEmail(string UserName, string Email)
        {
            var users = userDAL.GetAll().Where(e => e.UserName == UserName && e.Email == Email);
            if (users == null)
            {
                throw new BusinessException("Tài khoản không tồn tại");
            }

            // Both the user name and the email must match exactly; returns null when no row has
            // both.
            return userDAL.GetAll().Where(e => e.UserName == UserName && e.Email == Email)
                 .Select(e => new UserModel
                 {
                     Id = e.Id,
                     AgencyId = e.AgencyId,
                     CreateBy = e.CreateBy,
                     CreateDate = e.CreateDate,
                     CustomerId = e.CustomerId,
                     Email = e.Email,
                     ErrorCount = e.ErrorCount,
                     FullName = e.FullName,
                     GroupId = e.GroupId,
                     Img = e.Img,
                     Ipconfig = e.Ipconfig,
                     LastLogin = e.LastLogin,
                     LockReason = e.LockReason,
                     ModifiedBy = e.ModifiedBy,
                     ModifiedDate = e.ModifiedDate,
                     PageSize = e.PageSize,
                     Password = e.Password,
                     Perpage = e.Perpage,
                     Phone = e.Phone,
                     SessionKey = e.SessionKey,
                     Status = e.Status,
                     Sysuser = e.Sysuser,
                     UserName = e.UserName,
                     UserType = e.UserType,
                     BranchId = e.BranchId,
                     LockImage = e.LockImage
                 }).FirstOrDefault();
        }
        public int GetSellerUserId(long CustomerId)
        {
            // Picks the customer's first user whose Ipconfig is null or empty. Users added through
            // AddUser with UserType 6 always have a non-blank Ipconfig, so they are not selected
            // here. At least one matching user must exist, since .Id is read from the result
            // directly.
            return userDAL.GetAll().Where(e => e.CustomerId == CustomerId && (e.Ipconfig == null || e.Ipconfig == "")).FirstOrDefault().Id;
        }
        public void AddUser(UserModel model, int UserId)
        {
            tblUser user = new tblUser();
            // check UserName
            if (userDAL.GetAll().Any(e => e.UserName == model.UserName))
            {
                throw new BusinessException("Tên đăng nhập đã tồn tại vui lòng nhập tên đăng nhập khác");
            }
            user.UserName = model.UserName;
            if (string.IsNullOrEmpty(model.FullName))
                throw new BusinessException("Vui lòng nhập họ tên");
            if (string.IsNullOrEmpty(model.Email))
                throw new BusinessException("Vui lòng nhập Email");
            user.Email = model.Email;
            user.ErrorCount = 0;
            user.FullName = model.FullName;
            user.GroupId = model.GroupId;
            user.Img = model.Img;
            user.LastLogin = null;
            user.CreateBy = UserId;
            user.CreateDate = this.Now;
            user.AgencyId = model.AgencyId;
            user.Phone = model.Phone;
            // New accounts start with PageSize 20, Perpage 5, Status 1, ErrorCount 0 and no
            // LastLogin; the password is stored exactly as given in the model.
            user.PageSize = 20;
            user.Perpage = 5;
            user.Status = 1;
            user.Password = model.Password;
            user.Sysuser = model.Sysuser;
            // UserType 6 requires a non-blank Ipconfig; CheckBuyerAccount later reads that value
            // back as AreaCode.
            if (model.UserType == 6 && string.IsNullOrWhiteSpace(model.Ipconfig))
            {
                throw new BusinessException("Vui lòng nhập mã số thuế người mua");
            }
            user.Ipconfig = model.Ipconfig;
            user.CustomerId = model.CustomerId;
            user.UserType = model.UserType;
            user.BranchId = model.BranchId;
            userDAL.Add(user);
            this.SaveChanges();
            // The generated Id is available only after SaveChanges, and it is copied back so the
            // caller's model points at the new row.
            model.Id = user.Id;
        }

        public void DeleteByCusId(int CustomerId)
        {
            var user = userDAL.GetAll().Where(e => e.CustomerId == CustomerId);
            if (user == null)
            {
                throw new BusinessException("Tài khoản không tồn tại");
            }
            // Removes every user attached to the customer in one delete, committed by the
            // following SaveChanges.
            userDAL.Delete(e => e.CustomerId == CustomerId);
            SaveChanges();
        }

        public UserBuyerModel CheckBuyerAccount(string username, string password, string sellertaxcode)
        {
            //Check Tax Code Seller
            int customerId = customerDAL.GetAll()
                .Where(e => e.Taxcode.Equals(sellertaxcode))
                .Select(e => e.Id).FirstOrDefault();

            if (customerId == 0)
            {
                throw new BusinessException("Không tồn tại người bán");
            }

            // The buyer must have UserType 6 and belong to that seller customer; the same user
            // name under another seller does not match.
            var user = userDAL.GetAll().FirstOrDefault(e => e.UserName.Equals(username) && e.UserType == 6 && e.CustomerId == customerId);
            //Check User Name
            if (user == null)
            {
                throw new BusinessException("Tài khoản không tồn tại");
            }
            //Check Password
            if (MD5.Encrypt(username + password) != user.Password)
            {
                throw new BusinessException("Tài khoản hoặc mật khẩu không đúng");
            }
            // A null CustomerId is reported as 0, and Ipconfig is returned as AreaCode.
            return new UserBuyerModel
            {
                Id = user.Id,
                Name = user.FullName,
                Phone = user.Phone,
                UserName = user.UserName,
                Email = user.Email,
                CustomerId = user.CustomerId.HasValue ? user.CustomerId.Value : 0,
                Type = Convert.ToInt32(user.UserType),
                AreaCode = user.Ipconfig
            }; ;
        }
        public UserBuyerModel CheckTaxAccount(string username, string password)
        {
            // Only accounts with UserType 0 are accepted here; the password check matches
            // CheckBuyerAccount.
            var user = userDAL.GetAll().FirstOrDefault(e => e.UserName.Equals(username) && e.UserType == 0);
            //Check User Name
            if (user == null)
            {
                throw new BusinessException("Tài khoản không tồn tại");
            }
            //Check Password
            if (MD5.Encrypt(username + password) != user.Password)
            {
                throw new BusinessException("Tài khoản hoặc mật khẩu không đúng");
            }
            return new UserBuyerModel
            {
                Id = user.Id,
                Name = user.FullName,
                Phone = user.Phone,
                UserName = user.UserName,
                Email = user.Email,
                AreaCode = user.Ipconfig
            };
        }
        public string GetEmailFromTaxCode(string taxcode)
        {
            // Both sides are trimmed here, so spacing around the tax code does not affect the
            // match; a missing user or an empty email both throw.
            var email = userDAL.GetAll()
                .Where(e => e.UserName.Trim().Equals(taxcode.Trim()))
                .Select(e => e.Email).FirstOrDefault();
            if (String.IsNullOrEmpty(email))
                throw new BusinessException("Không tồn tại mã số thuế đó");
            return email;
        }
        public void ChangeBuyerPassword(string userbuyername, string newpassword)
        {
            // The lookup trims both names, but the encoding below uses the untrimmed argument, so
            // the name must be passed without spaces for ValidateUser to match later.
            var user = userDAL.GetAll().Where(e => e.UserName.Trim().Equals(userbuyername.Trim())).FirstOrDefault();
            if (user == null)
            {
                throw new BusinessException("Tên đăng nhập sai");
            }
            newpassword = MD5.Encrypt(userbuyername + newpassword);
            user.Password = newpassword;
            userDAL.Update(user);
            SaveChanges();
        }

        //Role 
        public IQueryable<RoleModel> GetAllRole()
        {
            // All roles in their Order sequence, unfiltered, returned as an unexecuted query.
            return roleDAL.GetAll()
                .OrderBy(e => e.Order)
                .Select(e => new RoleModel
                {
                    ID = e.RoleId,
                    RoleGroup = e.RoleGroup,
                    RoleName = e.RoleName,
                    Type = e.Type
                });
        }
        public IQueryable<RoleModel> GetAllRoleByUserName(string userName)
        {
            // Starts from every role in Order sequence; the filter further down keeps only the IDs
            // granted to the user.
            IQueryable<RoleModel> listRoleByUserGroup  = roleDAL.GetAll().OrderBy(e => e.Order)
                .Select(e => new RoleModel
                {
                    ID = e.RoleId,
                    RoleGroup = e.RoleGroup,
                    RoleName = e.RoleName,
                });
            //check quyen
            //list  Quyen cua Nhom
            var perRoll = roleGroupUserDAL.GetAll().Where(e => e.tblUser.UserName == userName);
            perRoll.Select(e => new { e.tblUser.Roles, RoleGroup = e.RoleGroup.Roles }).FirstOrDefault();
            //by nhom
            var rollUser = userDAL.GetAll().Where(e => e.UserName == userName).Select(e => e.Roles).FirstOrDefault();
            var rollGroup = roleGroupUserDAL.GetAll().Where(e => e.tblUser.UserName == userName).Select(e => e.RoleGroup.Roles).FirstOrDefault();
            // Joined with a comma, split, empties dropped and duplicates removed; e.g. own "A,B"
            // and group null give "A,B," and then {A,B}.
            var _rollUserAll = rollUser + "," + rollGroup;
            IEnumerable<string> listRole = (from item in _rollUserAll.Split(',') where !string.IsNullOrEmpty(item) select item).Distinct();
            // Keeps roles whose ID is in the combined set, still in Order sequence.
            listRoleByUserGroup = (listRoleByUserGroup).Where(e => listRole.Contains(e.ID));
            return listRoleByUserGroup ;
        }
        public IQueryable<RoleModel> GetAllRoleByUserId(int userId)
        {
            IQueryable<RoleModel> resutl = roleDAL.GetAll().OrderBy(e => e.Order)
                .Select(e => new RoleModel
                {
                    ID = e.RoleId,
                    RoleGroup = e.RoleGroup,
                    RoleName = e.RoleName,
                });
            // Same union as GetAllRoleByUserName, keyed by user Id instead of user name.
            var rollUser = userDAL.GetAll().Where(e => e.Id == userId).Select(e => e.Roles).FirstOrDefault();
            var rollGroup = roleGroupUserDAL.GetAll().Where(e => e.UserId == userId).Select(e => e.RoleGroup.Roles).FirstOrDefault();
            var _rollUserAll = rollUser + "," + rollGroup;
            // Materialised to a list before it is used inside the role query's filter.
            List<string> listRole = (from item in _rollUserAll.Split(',') where !string.IsNullOrEmpty(item) select item).Distinct().ToList();
            resutl = (resutl).Where(e => listRole.Contains(e.ID));
            return resutl;
        }
        public IQueryable<RoleModel> GetAllRoleByGroup(int groupId)
        {
            // The group must exist with a non-null Roles string, since Split is called on it
            // directly. Empty entries are not removed, so "A,,B" yields an empty ID that matches
            // no normal role.
            var roles = roleGroupDAL.GetAll().Where(e => e.Id == groupId).Select(e => e.Roles).FirstOrDefault();
            var listRole = roles.Split(',');
            return roleDAL.GetAll()
                .Where(e => listRole.Contains(e.RoleId))
                .OrderBy(e => e.Order)
                .Select(e => new RoleModel
                {
                    ID = e.RoleId,
                    RoleGroup = e.RoleGroup,
                    RoleName = e.RoleName
                });
        }

        public RoleModel GetRole(string id)
        {
            // Returns the single role with this ID, or null when none exists.
            return roleDAL.GetAll()
                .Where(e => e.RoleId == id)
                .OrderBy(e => e.Order)
                .Select(e => new RoleModel
                {
                    ID = e.RoleId,
                    RoleGroup = e.RoleGroup,
                    RoleName = e.RoleName
                }).FirstOrDefault();
        }
        public void InsertRole(RoleModel model)
        {
            // Name and group text are required, and the role ID must not already exist.
            if (string.IsNullOrEmpty(model.RoleName))
            {
                throw new BusinessException(string.Format("Quyền không được rỗng"));
            }
            if (string.IsNullOrEmpty(model.RoleGroup))
            {
                throw new BusinessException(string.Format("Nhóm quyền không được rỗng"));
            }
            if (roleDAL.GetAll().OrderBy(e => e.Order).Any(e => e.RoleId == model.ID))
            {
                throw new BusinessException(string.Format("Quyền '{0}' đã tồn tại", model.ID));
            }
            Role role = new Role();
            role.RoleGroup = model.RoleGroup;
            role.RoleName = model.RoleName;
            role.Type = model.Type;
            role.RoleId = model.ID;
            roleDAL.Add(role);
            this.SaveChanges();
        }
        public void UpdatetRoleType(RoleModel model)
        {
            // Only Type is changed; the name and group of the role stay as stored.
            var role = roleDAL.GetAll().FirstOrDefault(e => e.RoleId == model.ID);
            if (role == null)
            {
                throw new BusinessException(string.Format("Không tồn tại quyền "));
            }
            role.Type = model.Type;
            roleDAL.Update(role);
            this.SaveChanges();
        }
        public void DeleteRole(string roleId)
        {
            // Throws when no role has this ID; otherwise the role is deleted and saved.
            var role = roleDAL.GetAll().FirstOrDefault(e => e.RoleId == roleId);
            if (role == null)
            {
                if (roleDAL.GetAll().FirstOrDefault(e => e.RoleId == roleId) == null)
                    throw new BusinessException(string.Format("Không tồn tại quyền '{0}'", roleId));
                else
                    throw new BusinessException(string.Format("Quyền hệ thống không thể xóa"));
            }
            roleDAL.Delete(role);
            this.SaveChanges();
        }

        public void UpdateFullRoleForAdmin(string userName)
        {
            // For any user other than "Admin", the Admin account's roles string is merged in as
            // well.
            string rollUser = string.Empty;
            if (userName != "Admin")
            {
                rollUser = userDAL.GetAll().Where(e => e.UserName == "Admin").Select(e => e.Roles).FirstOrDefault();
            }
            // The result is every role ID in Order sequence plus the extra string, joined with
            // commas. E.g. roles R1,R2 and Admin roles "R1,R3" give "R1,R2,R1,R3". For "Admin"
            // itself the extra string is empty, giving "R1,R2,". Readers split on commas and drop
            // empty entries.
            var role = roleDAL.GetAll().OrderBy(e => e.Order).Select(e => e.RoleId).ToList();
            role.Add(rollUser);
            role = role.Distinct().ToList();
            string _role = string.Join(",", role);
            // The target user must exist; its Roles string is replaced entirely.
            var adminUser = userDAL.GetAll().Where(e => e.UserName == userName).FirstOrDefault();
            adminUser.Roles = _role;
            userDAL.Update(adminUser);
            this.SaveChanges();


        }

        #region Group
        public IQueryable<RoleGroupModel> GetGroups()
        {
            // Lists every role group with its comma-separated role IDs and Type.
            return roleGroupDAL.GetAll()
                .Select(e => new RoleGroupModel
                {
                    ID = e.Id,
                    Name = e.Name,
                    Roles = e.Roles,
                    Type = e.Type
                });
        }

        public RoleGroupModel GetGroup(int groupId)
        {
            // Returns the group or null; Type is not copied into this model.
            return roleGroupDAL.GetAll()
                .Where(e => e.Id == groupId)
                .Select(e => new RoleGroupModel
                {
                    ID = e.Id,
                    Name = e.Name,
                    Roles = e.Roles
                }).FirstOrDefault();
        }

        /// <summary>
        /// The name is required and trimmed; the generated Id is returned after SaveChanges assigns
        /// it.
        /// </summary>
        public int InsertGroup(RoleGroupModel model)
        {
            if (string.IsNullOrEmpty(model.Name))
            {
                throw new BusinessException(string.Format("Tên nhóm không được rỗng"));
            }
            var group = new RoleGroup();
            group.Name = model.Name.Trim();
            group.Roles = model.Roles;
            group.Type = model.Type;
            roleGroupDAL.Add(group);
            this.SaveChanges();
            return group.Id;
        }

        public void UpdateGroup(RoleGroupModel model)
        {
            if (string.IsNullOrEmpty(model.Name))
            {
                throw new BusinessException(string.Format("Tên nhóm không được rỗng"));
            }
            // Only Name and Roles change; Type stays as stored.
            var group = roleGroupDAL.GetAll().FirstOrDefault(e => e.Id == model.ID);
            if (group == null)
            {
                throw new BusinessException(string.Format("Nhóm '{0}' không tồn tại", model.ID));
            }
            group.Name = model.Name.Trim();
            group.Roles = model.Roles;
            roleGroupDAL.Update(group);
            this.SaveChanges();
            // Role caches for all users are reset because any member's effective roles may have
            // changed with the group's Roles string.
            UserCachingProvider.Instance.ResetAllRoles();
        }

        public void DeleteGroup(int id)
        {
            var group = roleGroupDAL.GetAll().FirstOrDefault(e => e.Id == id);
            if (group == null)
            {
                throw new BusinessException(string.Format("Nhóm '{0}' không tồn tại", id));
            }
            // Memberships are removed before the group itself, and both are committed in the same
            // SaveChanges.
            roleGroupUserDAL.Delete(e => e.GroupID == id);
            roleGroupDAL.Delete(group);
            this.SaveChanges();
        }

        #endregion

        public void AddUserToGroup(int groupId, int userId)
        {
            if (userDAL.GetAll().FirstOrDefault(e => e.Id == userId) == null)
            {
                throw new BusinessException(string.Format("Tài khoản '{0}' không tồn tại", userId));
            }
            if (roleGroupDAL.GetAll().FirstOrDefault(e => e.Id == groupId) == null)
            {
                throw new BusinessException(string.Format("Nhóm '{0}' không tồn tại", groupId));
            }
            // Each user has at most one membership row here: an existing row is moved to the new
            // group instead of adding a second one.
            var mapping = roleGroupUserDAL.GetAll().FirstOrDefault(e => e.UserId == userId);
            if (mapping == null)
            {
                mapping = new RoleGroupUser();
                mapping.GroupID = groupId;
                mapping.UserId = userId;
                roleGroupUserDAL.Add(mapping);
            }
            else
            {
                mapping.GroupID = groupId;
                roleGroupUserDAL.Update(mapping);
            }
            this.SaveChanges();
            // The cache entry for the user gets the new group's role IDs joined with commas; the
            // user's own Roles string is not included in it.
            UserCachingProvider.Instance.CacheRoles(userId, String.Join(",", GetAllRoleByGroup(groupId).Select(e => e.ID).ToArray()));
        }

        public RoleGroupUserModel GetGroupIdByUserId(int userId)
        {
            // Returns the first membership row for the user, or null when the user is in no group.
            return roleGroupUserDAL.GetAll().Where(e => e.UserId == userId).Select(e => new RoleGroupUserModel
            {
                GroupID = e.GroupID,
                Note = e.Note,
                UserId = e.UserId
            }).FirstOrDefault();
        }

        public void RemoveUserFromGroup(int userId)
        {
            if (userDAL.GetAll().FirstOrDefault(e => e.Id == userId) == null)
            {
                throw new BusinessException(string.Format("Tài khoản '{0}' không tồn tại", userId));
            }
            // Removes all membership rows for the user; a user with no membership throws instead.
            if (roleGroupUserDAL.GetAll().Any(e => e.UserId == userId))
            {
                roleGroupUserDAL.Delete(e => e.UserId == userId);
                this.SaveChanges();
            }
            else
            {
                throw new BusinessException(string.Format("Tài khoản '{0}' không tồn tại trong nhóm", userId));
            }
        }

        public void UpdateRoleAccount(int userId, string roles)
        {
            // Replaces the user's own Roles string and then puts that same string into the role
            // cache for the user.
            var user = userDAL.GetAll().FirstOrDefault(e => e.Id == userId);
            if (user == null)
            {
                throw new BusinessException(string.Format("User '{0}' không tồn tại", userId));
            }
            user.Roles = roles;
            userDAL.Update(user);
            this.SaveChanges();
            UserCachingProvider.Instance.CacheRoles(user.Id, roles);
        }

        /// <summary>
        /// Collects all descendants of parentId: first the direct children, then each child's
        /// descendants recursively. E.g. rows 2→1, 3→1, 4→2 with parentId 1 give [2,3,4]. Parent
        /// links must not form a loop, or the recursion never ends.
        /// </summary>
        private IList<Child> GetAllChild(IList<Child> list, int? parentId)
        {
            var child = (from e in list
                         where e.ParentId == parentId
                         select e).ToList();
            if (child.Count == 0)
            {
                return new List<Child>();
            }

            var result = new List<Child>();
            result.AddRange(child);
            foreach (var item in child)
            {
                result.AddRange(GetAllChild(list, item.Id));
            }
            return result;
        }

        /// <summary>
        /// Minimal node used by GetAllChild: an Id and an optional parent Id, where null marks a
        /// top-level node.
        /// </summary>
        private class Child
        {
            public int Id { get; set; }
            public int? ParentId { get; set; }
        }

        public UserModel GetByUserPass(string UserName, string Password)
        {
            // The Password argument is compared directly with the stored value, so the caller must
            // pass the already-encoded form, not the raw password.
            UserModel user = userDAL.GetAll().Where(ee => ee.UserName == UserName && ee.Password == Password).Select(info => new UserModel
            {
                Id = info.Id,
                AgencyId = info.AgencyId,
                CreateBy = info.CreateBy,
                CreateDate = info.CreateDate,
                CustomerId = info.CustomerId,
                Email = info.Email,
                ErrorCount = info.ErrorCount,
                FullName = info.FullName,
                GroupId = info.GroupId,
                Img = info.Img,
                Ipconfig = info.Ipconfig,
                LastLogin = info.LastLogin,
                LockReason = info.LockReason,
                ModifiedBy = info.ModifiedBy,
                ModifiedDate = info.ModifiedDate,
                PageSize = info.PageSize,
                Password = info.Password,
                Perpage = info.Perpage,
                Phone = info.Phone,
                SessionKey = info.SessionKey,
                Status = info.Status,
                Sysuser = info.Sysuser,
                UserName = info.UserName,
                UserType = info.UserType,
                BranchId = info.BranchId,
                Roles = info.Roles
            }).FirstOrDefault();
            if (user != null)
            {
                // Branch details are added only when BranchId is above 0 and the branch row
                // exists; otherwise BranchTaxCode and BranchName stay unset.
                if (user.BranchId > 0)
                {
                    tblBranch branch = branchDAL.GetAll().FirstOrDefault(e => e.Id == user.BranchId);
                    if (branch != null)
                    {
                        user.BranchTaxCode = branch.Taxcode;
                        user.BranchName = branch.Name;
                    }
                }
            }
            return user;

        }
        public void UpdateStatus(int id, int userId, int status)
        {
            try
            {
                // This changes the customer's Status, not a user's; an unknown customer Id returns
                // quietly without error.
                tblCustomer customer = customerDAL.GetAll().Where(e => e.Id == id).FirstOrDefault();

                if (customer == null)
                {
                    return;
                }

                customer.Status = status;
                customer.ModifiedBy = userId;
                customer.ModifiedDate = Now;
                customerDAL.Update(customer);
                SaveChanges();
            }
            catch (Exception ex)
            {
                // Exceptions are handed to CatchError rather than passed to the caller directly.
                CatchError(ex);
            }
        }

        //////tam thoi them vao db invoice
        public List<UserReportTaxcodeModel> GetListUserReportTaxcode(int UserId)
        {
            // Name and BranchId start empty and are filled per row by the loop below.
            var result = UserReportTaxcodeDAL.GetAll().Where(s => s.UserId == UserId).Select(a => new UserReportTaxcodeModel()
            {
                Id = a.Id,
                UserId = a.UserId,
                Name = null,
                Taxcode = a.Taxcode,
                CreateDate = a.CreateDate,
                CreateBy = a.CreateBy,
                ModifiedBy = a.ModifiedBy,
                ModifiedDate = a.ModifiedDate,
                CustomerID = a.CustomerID,
                TaxcodeParent = a.TaxcodeParent,
                BranchId = null,
            }).ToList();
            for (int i = 0; i < result.Count(); i++)
            {
                // The copied list holds the same model objects, so writing to cus changes the
                // entries in result.
                List<UserReportTaxcodeModel> listTemp = result.ToList();
                UserReportTaxcodeModel cus = listTemp[i];
                // The tax code is first matched to the customer itself, then to one of that
                // customer's branches. Two queries run for each row.
                var Hdncus = customerDAL.GetAll().Where(s => s.Taxcode == cus.Taxcode && s.Id == cus.CustomerID).FirstOrDefault();
                var Hdncbranch = branchDAL.GetAll().Where(s => s.Taxcode == cus.Taxcode && s.CustomerID == cus.CustomerID).FirstOrDefault();
                // BranchId marks the source: 0 for the customer, the branch Id for a branch, and
                // -1 with Name "Not found" when neither matches.
                if (Hdncus != null)
                {
                    cus.Name = (Hdncus.Name == null ? "" : Hdncus.Name);
                    cus.BranchId = 0;
                }
                else if (Hdncbranch != null)
                {
                    cus.Name = (Hdncbranch.Name == null ? "" : Hdncbranch.Name);
                    cus.BranchId = Hdncbranch.Id;
                }
                else
                {
                    cus.Name = ("Not found");
                    cus.BranchId = -1;
                }
            }
            // Sorted by Id, then Taxcode.
            return result.OrderBy(s => s.Id).ThenBy(s => s.Taxcode).ToList();
        }
        public void AddUserReport(List<UserReportTaxcodeModel> Lists, int UserId)
        {
            foreach (UserReportTaxcodeModel i in Lists)
            {
                // Only items with Id 0 are treated as new and inserted; items that already have an
                // Id are left unchanged, and all inserts are committed together.
                if (i.Id == 0)
                {
                    UserReportTaxcode a = new UserReportTaxcode();
                    a = mapper.Map<UserReportTaxcodeModel, UserReportTaxcode>(i);
                    UserReportTaxcodeDAL.Add(a);
                }
            }
            this.SaveChanges();
        }
        public void DeleteUserReport(List<UserReportTaxcodeModel> lists, int UserId)
        {
            if(lists.Count()>0)
                foreach (var remove in lists)
                {
                    // A row is removed only when both its Id and UserId match, so rows owned by
                    // another user are not deleted.
                    UserReportTaxcodeDAL.Delete(s => s.Id == remove.Id && s.UserId == UserId);
                }
            this.SaveChanges();
        }

        /// <summary>
        /// danh sách users với phân trang
        /// </summary>
        public IQueryable<UserModel> GetUsersWithPaging(out int total,
            int skip = 0, int take = 0, string name = "", string username = "", int group = 0, int status = 0,
            int[] statuses = null)
        {
            // Optional filters: name and username are substring matches, group compares UserType,
            // and status and statuses both apply when given.
            var query = userDAL.GetAll();
            if (!string.IsNullOrWhiteSpace(name))
                query = query.Where(e => e.FullName.Contains(name));
            if (!string.IsNullOrWhiteSpace(username))
                query = query.Where(e => e.UserName.Contains(username));
            if (group > 0)
                query = query.Where(e => e.UserType == group);
            if (status > 0)
                query = query.Where(e => e.Status == status);
            if (statuses != null)
                query = query.Where(e => statuses.Contains(e.Status));

            var modifyUsers = userDAL.GetAll();

            // Left join on ModifiedBy to fetch the modifying user's FullName; rows with no
            // matching modifier still appear, with an empty ModifiedByName.
            var users = query.GroupJoin(modifyUsers,
                user => user.ModifiedBy,
                modifyUser => modifyUser.Id,
                (user, _modifyUsers) => new { user, _modifyUsers })
                .SelectMany(
                (@t) => @t._modifyUsers.DefaultIfEmpty(),
                (@t, _modifyUser) => new UserModel
                {
                    Id = @t.user.Id,
                    AgencyId = @t.user.AgencyId,
                    CreateBy = @t.user.CreateBy,
                    CreateDate = @t.user.CreateDate,
                    CustomerId = @t.user.CustomerId,
                    Email = @t.user.Email,
                    ErrorCount = @t.user.ErrorCount,
                    FullName = @t.user.FullName,
                    GroupId = @t.user.GroupId,
                    Img = @t.user.Img,
                    Ipconfig = @t.user.Ipconfig,
                    LastLogin = @t.user.LastLogin,
                    LockReason = @t.user.LockReason,
                    ModifiedBy = @t.user.ModifiedBy,
                    ModifiedDate = @t.user.ModifiedDate,
                    PageSize = @t.user.PageSize,
                    Password = @t.user.Password,
                    Perpage = @t.user.Perpage,
                    Phone = @t.user.Phone,
                    SessionKey = @t.user.SessionKey,
                    Status = @t.user.Status,
                    Sysuser = @t.user.Sysuser,
                    UserName = @t.user.UserName,
                    UserType = @t.user.UserType,
                    BranchId = @t.user.BranchId,
                    LockImage = @t.user.LockImage,
                    ModifiedByName = _modifyUser == null ? string.Empty : _modifyUser.FullName
                });

            // Ordering by Id before counting and paging keeps pages stable between requests.
            users = users.OrderBy(e => e.Id);

            // Total is counted before Skip and Take, so it is the full filtered count.
            total = users.Count();

            // A skip or take of 0 disables that step, so take 0 returns every row after the skip.
            if (skip > 0)
                users = users.Skip(skip);
            if (take > 0)
                users = users.Take(take);

            return users;
        }

        /// lay thong tin user
        public IQueryable<UserModel> GetUserInfo(long id = 0, int status = 0)
        {
            // With both arguments at 0 every user is returned; the query is not executed here.
            var query = userDAL.GetAll();
            if (id > 0)
                query = query.Where(e => e.Id == id);

            if (status > 0)
                query = query.Where(e => e.Status == status);

            var result = query.Select(user => new UserModel
            {
                Id = user.Id,
                AgencyId = user.AgencyId,
                CreateBy = user.CreateBy,
                CreateDate = user.CreateDate,
                CustomerId = user.CustomerId,
                Email = user.Email,
                ErrorCount = user.ErrorCount,
                FullName = user.FullName,
                GroupId = user.GroupId,
                Img = user.Img,
                Ipconfig = user.Ipconfig,
                LastLogin = user.LastLogin,
                LockReason = user.LockReason,
                ModifiedBy = user.ModifiedBy,
                ModifiedDate = user.ModifiedDate,
                PageSize = user.PageSize,
                Password = user.Password,
                Perpage = user.Perpage,
                Phone = user.Phone,
                SessionKey = user.SessionKey,
                Status = user.Status,
                Sysuser = user.Sysuser,
                UserName = user.UserName,
                UserType = user.UserType,
                BranchId = user.BranchId,
                LockImage = user.LockImage
            });

            return result;
        }

        public void UpdateUserInfo(UserModel model)
        {
            // Unlike UpdateUser, Status, LockReason, LockImage, ModifiedBy and ModifiedDate all
            // come from the model instead of being set here.
            var user = userDAL.GetAll().FirstOrDefault(e => e.Id == model.Id);

            if (user == null)
                throw new BusinessException("Không tìm thấy thông tin người dùng để cập nhật");

            user.FullName = model.FullName;
            user.AgencyId = model.AgencyId;
            user.CustomerId = model.CustomerId;
            user.Email = model.Email;
            user.GroupId = model.GroupId;
            user.Img = model.Img;
            user.Ipconfig = model.Ipconfig;
            user.Phone = model.Phone;
            user.Status = model.Status;
            user.Sysuser = model.Sysuser;
            user.UserType = model.UserType;
            user.BranchId = model.BranchId;
            user.Password = model.Password;
            user.LockReason = model.LockReason;
            user.LockImage = model.LockImage;
            user.ModifiedBy = model.ModifiedBy;
            user.ModifiedDate = model.ModifiedDate;

            userDAL.Update(user);
            SaveChanges();
        }
    }
}
