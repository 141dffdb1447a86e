/*
 * Runs xUnit tests of the account-side services. Each test except the Redis one works on a new
 * database from TestDb.Create and passes its connection string to every service it builds. Seller
 * and User are the shared setup: the seller always takes the Tax code and the user name defaults
 * to it, so later lookups by Tax find both. Rows the services are not used to write are put in
 * directly with TestDb.Seed. The Redis test instead uses a store on the local default port and
 * starts a server when none answers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.Service;
using Einvoince.Service.Session;
using Library;
using Xunit;

namespace Einvoince.Tests
{
    public class AccountsTests
    {
        /// <summary>
        /// Serves as the seller's tax code and as the default user name.
        /// </summary>
        private const string Tax = "0101234567";

        /// <summary>
        /// Every seller made here has the same tax code, so each test calls it once.
        /// </summary>
        private static int Seller(string cs)
        {
            return new CustomerBLL(cs).InsertSeller(new CustomerModel { Name = "Seller", Taxcode = Tax, Status = 1 }, 1);
        }

        /// <summary>
        /// buyerTax goes into Ipconfig, and the buyer-login check later returns it as AreaCode.
        /// </summary>
        private static UserModel User(string cs, int customerId, string userName = Tax, int type = 1, string buyerTax = null)
        {
            var user = new UserModel { UserName = userName, FullName = "Full " + userName, Email = userName + "@x.vn", CustomerId = customerId, UserType = type, Ipconfig = buyerTax };
            new UserBLL(cs).AddUser(user, 1);
            return user;
        }

        [Fact]
        public void ConfigReadsWritesAndMergesSettings()
        {
            var bll = new ConfigBLL(TestDb.Create());
            // The index gives each key its default: A gets "1" and B gets "2".
            bll.UpdateDefaultConfigs(new[] { "A", "B" }.Select((k, i) => new ConfigModel { Id = k, DefaultValue = (i + 1).ToString() }).ToList());
            bll.UpdateConfig("Admin", "x");
            bll.UpdateUserConfig("A", 7, "u");
            bll.UpdateCustomerConfig("A", 5, "c");
            Assert.Equal(new[] { "A", "B" }, bll.GetListDefaultConfig().Select(e => e.Id).ToArray());
            Assert.Equal("x", bll.GetConfigValue("Admin"));
            Assert.Equal("u", bll.GetConfigUser("A", 7));
            Assert.Equal("c", bll.GetConfigCustomer("A", 5));
            // The test expects three settings for customer 5 and user 7, with these ConfigType
            // values in this order.
            Assert.Equal(new[] { 4, 2, 3 }, bll.GetConfigs(5, 7).Select(e => e.ConfigType).ToArray());
            // B was never set for a user, so its default "2" comes back.
            Assert.Equal("2", bll.GetConfigsUser("B", 5).Single().Value);

            Assert.Equal("c", bll.getConfigs(5).Single(e => e.Id == "A").Value);
            bll.UpdateCustomerConfig("A", 5, "d");
            // A now shows the customer value "d", while B still falls back to its default "2".
            Assert.Equal("d,2", string.Join(",", bll.getConfigs(5).Select(e => e.Value)));

            bll.UpdateEmailConfig(new EmailConfigModel { CustomerId = 5, Type = "1", ServerMail = "127.0.0.1", Port = 25 });
            Assert.Equal(25, bll.GetCustomerEmailConfig(5).Port);
        }

        [Fact]
        public void CustomerSellersBranchesBuyersTaxOfficesInquiries()
        {
            string cs = TestDb.Create();
            var bll = new CustomerBLL(cs);
            int id = Seller(cs);
            var seller = bll.GetSeller(id);
            seller.Name = "Seller 2";
            bll.UpdateSeller(seller, 1);
            Assert.Equal("Seller 2", bll.GetSeller(Tax).Name);

            var branch = new BranchModel { CustomerID = id, Name = "B1", Taxcode = Tax + "-001" };
            bll.InsertBrand(branch);
            Assert.Equal("B1", bll.GetBranches(id).Single().Name);
            Assert.Equal("B1", bll.GetBrachByTaxCode(Tax + "-001").Name);
            bll.DeleteBrand(branch.Id);
            Assert.Empty(bll.GetBranches(id));

            // The buyer's id comes back as a long and is narrowed to int when the buyer is deleted
            // below.
            long buyer = bll.InsertCompany(new CompanyCusModel { CompanyName = "Buyer", CompanyTaxcode = "0300000001" }, id, 1);
            // One tax code already exists and one is new. The count of 2 below shows the existing
            // buyer was updated, not added twice, and it gains the email.
            bll.UpdateListCompany(new List<ImportCompanyCusModel>
            {
                new ImportCompanyCusModel { Ma_so_thue = "0300000001", Ten_cong_ty = "Buyer", Email = "b@x.vn" },
                new ImportCompanyCusModel { Ma_so_thue = "0300000002", Ten_cong_ty = "Other" }
            }, id, 1);
            Assert.Equal(2, bll.GetListBuyer(id).Count);
            Assert.Equal("b@x.vn", bll.GetBuyer("0300000001", id).Email);
            bll.DeleteCompanyCus((int)buyer);
            Assert.Equal("Other", bll.GetListBuyers(id).Single().CompanyName);

            TestDb.Seed(cs, new CQThue { Id = "101", Name = "HN" }, new CQThue { Id = "10101", ParentId = "101", Name = "BD" });
            // 10101's ParentId is 101, whose name is HN.
            Assert.Equal("HN", bll.GetParentCQT(bll.GetCQT("10101").ParentId).Name);
            Assert.Equal(2, bll.GetListCoQuanThue().Count);

            bll.AddInquiry(new InquiryModel { TaxCode = Tax, Status = 1, Name = "Q" });
            bll.UpdateProcessedInquiry(bll.GetAllInquiryByTaxCode(Tax).Single().Id, Tax);
            // Marking the inquiry processed moves its status from 1 to 2.
            Assert.Equal(2, bll.GetAllInquiry().Single().Status);

            TestDb.Seed(cs, new tblAgency { Name = "Agency", Taxcode = "0200000001", Status = 1 });
            bll.InsertSeller(new CustomerModel { Name = "Agent's seller", Taxcode = "0109999999", AgencyId = 1, Status = 1 }, 1);
            int total;
            // Of the two sellers, only the one with AgencyId 1 is listed here. Changing the last
            // argument to 9 lists none.
            Assert.Equal("Agent's seller", bll.GetListSeller(1, 10, out total, "", "", "", 0, 1, 0, 0).Single().Name);
            Assert.Empty(bll.GetListSeller(1, 10, out total, "", "", "", 0, 1, 0, 9));

            // Deleting a seller id that does not exist is refused.
            Assert.Throws<BusinessException>(() => bll.DeleteSeller(id + 100));
            bll.DeleteSeller(id);
            Assert.Null(bll.GetSeller(id));
        }

        [Fact]
        public void UserLogInMaintainAndPasswords()
        {
            string cs = TestDb.Create();
            int cid = Seller(cs);
            var bll = new UserBLL(cs);
            var user = User(cs, cid);
            // A second user with the same name is refused.
            Assert.Throws<BusinessException>(() => User(cs, cid));
            bll.UpdateUser(user.Id, 1, "secret");
            // ValidateUser returns -1 for an unknown name, 0 for a wrong password and 1 for a
            // match. After the lock it returns 2.
            Assert.Equal(-1, bll.ValidateUser("nobody", "secret"));
            Assert.Equal(0, bll.ValidateUser(Tax, "wrong"));
            Assert.Equal(1, bll.ValidateUser(Tax, "secret"));
            Assert.Equal(cid, new CustomerBLL(cs).GetCustomer(Tax, "secret").Single().Id);

            bll.LockUser(1, user.Id, "late payment");
            Assert.Equal(2, bll.ValidateUser(Tax, "secret"));
            bll.InsertConfirmEmail("code1", Tax);
            Assert.Equal(Tax, bll.CheckCode("code1"));
            // The stored value is the MD5 of the user name followed by the new password. The check
            // at 723 depends on that order.
            bll.UpdatePassword(Library.Encryption.MD5.Encrypt(Tax + "new"), Tax);
            // Setting the password uses up the confirmation code.
            Assert.Null(bll.CheckCode("code1"));
            bll.UpdateUser(user.Id, 1, "", true);
            Assert.Equal(1, bll.ValidateUser(Tax, "new"));

            User(cs, cid, "buyer", 6, "0300000001");
            bll.ChangeBuyerPassword("buyer", "pw");
            Assert.Equal("0300000001", bll.CheckBuyerAccount("buyer", "pw", Tax).AreaCode);
            // This user has customer id 0 and type 0, and it is checked with the tax-office login.
            User(cs, 0, "cqt", 0);
            bll.ChangeBuyerPassword("cqt", "pw");
            Assert.Equal("cqt", bll.CheckTaxAccount("cqt", "pw").UserName);
            // The count is 2 (the Tax user and "buyer") because "cqt" belongs to customer 0.
            Assert.Equal(2, bll.GetListUsers(cid).Count());
            bll.DeleteByCusId(cid);
            // Deleting by customer removes the Tax user, so its name becomes unknown.
            Assert.Equal(-1, bll.ValidateUser(Tax, "new"));
        }

        [Fact]
        public void UserRolesGroupsAndReportTaxcodes()
        {
            string cs = TestDb.Create();
            int cid = Seller(cs);
            var bll = new UserBLL(cs);
            var user = User(cs, cid);
            bll.InsertRole(new RoleModel { ID = "R1", RoleName = "Invoice", RoleGroup = "G" });
            bll.InsertRole(new RoleModel { ID = "R2", RoleName = "Report", RoleGroup = "G" });
            // A role id that already exists is refused.
            Assert.Throws<BusinessException>(() => bll.InsertRole(new RoleModel { ID = "R1", RoleName = "X", RoleGroup = "G" }));
            int group = bll.InsertGroup(new RoleGroupModel { Name = "Staff", Roles = "R1" });
            bll.AddUserToGroup(group, user.Id);
            Assert.Equal("R1", bll.GetAllRoleByUserId(user.Id).Single().ID);
            bll.UpdateGroup(new RoleGroupModel { ID = group, Name = "Staff", Roles = "R1,R2" });
            // The group now carries both roles, so the user gets two.
            Assert.Equal(2, bll.GetAllRoleByUserName(Tax).Count());
            bll.UpdateRoleAccount(user.Id, "R2");
            // Own "R2" and the group's "R1,R2" together give both.
            Assert.Equal(2, bll.GetAllRoleByUserId(user.Id).Count());
            bll.RemoveUserFromGroup(user.Id);
            // Once out of the group, only the user's own R2 remains.
            Assert.Equal("R2", bll.GetAllRoleByUserId(user.Id).Single().ID);
            bll.UpdateFullRoleForAdmin(Tax);
            // After this call the user holds as many roles as exist in total.
            Assert.Equal(bll.GetAllRole().Count(), bll.GetAllRoleByUserId(user.Id).Count());

            bll.AddUserReport(new List<UserReportTaxcodeModel> { new UserReportTaxcodeModel { UserId = user.Id, Taxcode = Tax, CustomerID = cid } }, user.Id);
            var report = bll.GetListUserReportTaxcode(user.Id).Single();
            // The entry's Name is the seller's name, found through its tax code.
            Assert.Equal("Seller", report.Name);
            bll.DeleteUserReport(new List<UserReportTaxcodeModel> { report }, user.Id);
            Assert.Empty(bll.GetListUserReportTaxcode(user.Id));
        }

        [Fact]
        public void CertificatesRegisterStatusPasswordDelete()
        {
            string cs = TestDb.Create();
            int cid = Seller(cs);
            var bll = new CertificateBLL(cs);
            // The password is stored as the MD5 of the password followed by the serial number, so
            // "old" with "AB01" hashes "oldAB01".
            var model = new CertificateModel { SerialNumber = "AB01", SignTypeName = "HSM", ExpireDate = DateTime.Now.AddYears(1), Password = Encrypt.EnCodeMD5("oldAB01") };
            int id = bll.UpdateCerificate(model, cid, 1, 0);
            // Registering the same serial number again for the same seller is refused.
            Assert.Throws<BusinessException>(() => bll.UpdateCerificate(new CertificateModel { SerialNumber = "AB01", SignTypeName = "HSM" }, cid, 1, 0));
            Assert.Equal("AB01", bll.GetListCertificate(cid).Single().SerialNumber);
            Assert.Equal(Tax, bll.GetCertificate(id).TaxCode);
            int total;
            Assert.Equal(id, bll.GetCertificatesWithPaging(out total, 0, 10, cid, isHSM: true).Single().Id);

            var cer = bll.GetCertificate(cid, 0, "AB01");
            // A wrong current password is refused, and the one stored stays unchanged.
            Assert.Throws<BusinessException>(() => bll.UpdateHSMPassword(cer, 1, "bad", "new"));
            bll.UpdateHSMPassword(cer, 1, "old", "new");
            Assert.Equal(Encrypt.EnCodeMD5("newAB01"), bll.GetCertificate(id).Password);

            bll.ActivationCerts(new[] { id }, customerId: cid, userId: 1);
            // The second call passes the id in the other array, after which the seller lists no
            // certificates.
            bll.ActivationCerts(new int[0], new[] { id }, cid, 1);
            Assert.Empty(bll.GetListCertificate(cid));
            // The delete is refused until the status is changed at 789.
            Assert.Throws<BusinessException>(() => bll.DeleteCustomerCer(id));
            bll.UpdateCertificateStatus(id, cid, 0, 1, 3);
            Assert.Equal(Tax, bll.GetCerApp(1, 10, out total, Tax, 3).Single().Taxcode);
            bll.DeleteCustomerCer(id);
            Assert.Null(bll.GetCertificate(id));

            var agencyCer = new CertificateModel { SerialNumber = "AG01", SignTypeName = "Token" };
            bll.UpdateAgencyCerificate(agencyCer, 9, 1);
            long agencyCerId = bll.GetAgencyCer(9).Single().Id;
            bll.UpdateAgencyCertificateStatus(agencyCerId, 9, 1, 4);
            // After its status is set to 4, registering the same agency certificate again returns
            // 3.
            Assert.Equal(3, bll.UpdateAgencyCerificate(agencyCer, 9, 1));
            bll.DeleteAgencyCer(agencyCerId, 9);
            Assert.Empty(bll.GetAgencyCer(9));
        }

        [Fact]
        public void PackagesStoreAndDeleteRefusedWhileInUse()
        {
            string cs = TestDb.Create();
            var creator = User(cs, Seller(cs));
            var bll = new PackageBLL(cs);
            bll.InsertPackage(new PackageModel { Name = "P300", Number = 300, Moneys = 100000, Status = 1, DisplayStatus = 1, CreateBy = creator.Id });
            bll.InsertPackage(new PackageModel { Name = "Free", Number = 50, Moneys = 0, Status = 1, DisplayStatus = 1, CreateBy = creator.Id });
            // Both packages were stored with status 1, so both are listed.
            var list = bll.GetListBystatus(1);
            Assert.Equal(2, list.Count);
            var package = bll.GetPackageById(list.Single(e => e.Name == "P300").Id);
            package.Moneys = 120000;
            bll.UpdatePackage(package, package.Id);
            Assert.Equal(120000m, bll.GetPackageById(package.Id).Moneys);

            TestDb.Seed(cs, new PackageGroup { PackageGroupName = "Store", Status = 1, Active = 1, Priority = 1 }, new PackageGroup { PackageGroupName = "Old", Status = 1, Active = 0 });
            // Only the group with Active 1 is returned.
            Assert.Equal("Store", new PackageGroupBLL(cs).GetPackageGroup().Single().PackageGroupName);
            Assert.Equal("P300", new PackageGroupBLL(cs).GetPackageStore().Single().Package.Single().Name);

            TestDb.Seed(cs, new tblContract { PackageId = package.Id, Status = 1, ContactNumber = "HD01" });
            // A contract now points at P300, so deleting it is refused. The Free package has none
            // and is deleted.
            Assert.Throws<BusinessException>(() => bll.DeletePackage(package.Id));
            int free = list.Single(e => e.Name == "Free").Id;
            bll.DeletePackage(free);
            Assert.Null(bll.GetPackageById(free));
        }

        [Fact]
        public void PaymentsIncomingAndRecords()
        {
            string cs = TestDb.Create();
            TestDb.Seed(cs, new PaymentMethod { PaymentMethodID = "BANK", MethodName = "Transfer", IsActive = true },
                new PaymentRecords { PaymentID = 11, ReceivedAmount = 0, PaymentStatus = 0, TransactionID = "T1" });
            var bll = new PaymentBLL(cs);
            Assert.Equal("Transfer", bll.GetListPaymentMethod().Single().MethodName);

            int id = bll.AddPaymentIncoming(new PaymentIncomingModel { PaymentMethodID = "BANK", TransactionID = "T1", PaymentAmount = 500, IncomingStatus = 1, PaymentID = 11, CreatedDate = DateTime.Now });
            // This incoming payment has no method and no PaymentID. It must not match the T1
            // lookups.
            bll.AddPaymentIncoming(new PaymentIncomingModel { TransactionID = "T2", PaymentAmount = 1, IncomingStatus = 1, CreatedDate = DateTime.Now });
            var incoming = bll.GetListPaymentIncomingByTransactionID("T1").Single();
            Assert.Equal(id, incoming.Id);
            incoming.IncomingStatus = 2;
            bll.UpdatePaymentIncoming(incoming);
            int total;
            // Only the entry moved to status 2 passes the filter.
            Assert.Equal("T1", bll.GetListPaymentIncoming(out total, 1, 10, status: 2).Single().TransactionID);

            var record = bll.GetPaymentRecord("T1").Single();
            record.ReceivedAmount = 500;
            bll.UpdatePaymentRecord(record);
            // With an empty transaction id, the single seeded record is still found, now showing
            // the amount written back.
            Assert.Equal(500m, bll.GetPaymentRecord("").Single().ReceivedAmount);
        }

        [Fact]
        public void LogWritesAndReads()
        {
            string cs = TestDb.Create();
            var user = User(cs, Seller(cs));
            var bll = new LogBLL(cs);
            bll.InsertLogLogin(new LogLoginModel { UserId = user.Id, Action = "login", CreateDate = DateTime.Now });
            bll.InsertLogAction(new LogActionModel { UserId = user.Id, Action = "edit" });
            bll.InsertLogExchangeAgencyService(new LogExchangeAgencyModel { UserId = user.Id, Taxcode = Tax, AgencyOld = "A", AgencyNew = "B" });
            int total;
            // UserName matches Tax because User defaults the name to the tax code.
            Assert.Equal(Tax, bll.GetListExchangeAgencyByTaxcode(1, 10, out total, Tax).Single().UserName);

            int move = bll.InsertMoving(Tax, 5, 50, 1);
            // The moving row keeps its id and tax code, while NewId changes from 50 to 51.
            bll.UpdateProduct(new LogMovingModel { Id = move, OldId = 5, NewId = 51, Taxcode = Tax, Type = 1 });
            Assert.Equal(51, bll.GetMovings(Tax, 1).Single().NewId);

            TestDb.Seed(cs, new LogProcess { Action = 6, Date = DateTime.Now, UserId = user.Id, TaxCode = Tax },
                new LogError { Date = DateTime.Now, Level = "ERROR", Message = "boom" });
            // Action code 6 is expected to read back as this label.
            Assert.Equal("Liên kết điều chỉnh", bll.GetLogProcessByTaxCode(Tax).Single().strAction);
            // The window from one hour before to one hour after now contains the seeded error.
            Assert.Equal("boom", bll.GetLogError(out total, DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1)).Single().Message);

            bll.AddLogMessage("MST1", "<xml/>", false);
            Assert.Equal("<xml/>", bll.GetLogMessages("MST1", isReceive: false).Single().XML);
            // The rows are read straight through the entity context, bypassing LogBLL.
            using (var db = new EinvoinceEntities(cs))
                Assert.Equal("login edit", db.tblLogLogin.Single().Action + " " + db.tblLogAction.Single().Action);
        }

        [Fact]
        public void LogHistoryEntries()
        {
            string cs = TestDb.Create();
            var user = User(cs, Seller(cs));
            var bll = new LogHistoryBLL(cs);
            bll.InsertLogHistory(new LogHistoryModel { ModuleName = "inputinvoice", ModuleId = 3, StringParam1 = "sync", NumberParam1 = 7 });
            bll.InsertLogHistory(new LogHistoryModel { ModuleName = "noticeissued", ModuleId = 4, Action = "sign", ActionBy = user.Id });
            // Module id 3 matches the first entry, whose NumberParam1 is 7.
            Assert.Equal(7, bll.GetSyncHistory(3).NumberParam1);
            int total;
            var notice = bll.GetHistoryNoticeAdmin(out total, 0, 0, 4).Single();
            // FullName comes from the user whose id is in ActionBy.
            Assert.Equal(user.FullName, notice.FullName);
            // Argument 1 is expected to return the first inserted entry.
            Assert.Equal("sync", bll.GetContractHistory(1).StringParam1);
        }

        [Fact]
        public void RedisSessionStore()
        {
            EnsureRedis();
            var store = RedisSessionStateProvider.Instance;
            // A new Guid for each run keeps the key unique, and the fixed prefix lets the prefix
            // search below find it.
            string key = "acc-test|" + Guid.NewGuid().ToString("N");
            store.SaveSessionData(key, "{\"IsActive\":true,\"ServerName\":\"acc-srv\"}", TimeSpan.FromMinutes(5));
            Assert.Contains("acc-srv", store.GetSessionData(key));
            Assert.Contains(key, store.GetSessionDataLike("acc-test|"));
            // The count is grouped by the ServerName inside the stored JSON, and exactly one
            // session is expected for acc-srv.
            Assert.Equal(1, store.GetCounts().Single(e => e.ServerName == "acc-srv").Count);
            store.SetSessionTimeout(key, TimeSpan.FromHours(1));
            // The TTL was 5 minutes and is now an hour, so more than 30 minutes remain.
            Assert.True(store.GetTimeToLive(key) > TimeSpan.FromMinutes(30));
            store.DeleteSessionData(key);
            Assert.Null(store.GetSessionData(key));
        }

        // Starts a local redis-server on 127.0.0.1:6379 when nothing listens there.
        private static void EnsureRedis()
        {
            if (Listening()) return;
            // The server runs in the background with saving turned off, so nothing is written to
            // disk.
            Process.Start(new ProcessStartInfo("redis-server", "--bind 127.0.0.1 --port 6379 --save \"\" --daemonize yes") { UseShellExecute = false }).WaitForExit();
            // Waits up to 50 × 100 ms, about 5 seconds, for the port to answer.
            for (int i = 0; i < 50 && !Listening(); i++) Thread.Sleep(100);
        }

        private static bool Listening()
        {
            // Any completed TCP connection counts as listening. Only a SocketException counts as
            // not listening.
            try { using (new TcpClient("127.0.0.1", 6379)) return true; }
            catch (SocketException) { return false; }
        }
    }
}
