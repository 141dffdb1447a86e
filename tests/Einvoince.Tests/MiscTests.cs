/*
 * Runs the business layer's smaller services against a fresh SQLite database for each test, since
 * xUnit makes a new class instance, and so a new cs, for every test. The tests cover licences,
 * lookup codes, export records, notices, sync logs, signing locks and third-party parameters. Each
 * test inserts rows through its BLL, changes them and reads them back through that BLL's filters.
 * The transfer tests also build two legacy databases once per run with OldSystems and move a
 * customer from them into the shared configured database, so those tests depend on OldSystems
 * running first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.Service;
using Xunit;

namespace Einvoince.Tests
{
    /// <summary>Licences, lookup codes, export records, external notices, sync log, signing locks, third-party parameters, moves from the old systems.</summary>
    public class MiscTests
    {
        private readonly string cs = TestDb.Create();

        [Fact]
        public void HsmLicences()
        {
            // The first row in a fresh database gets identity 1, which is why contract and
            // licences can refer to PackageId 1 and CustomerId 1 without reading an id back.
            new PackageBLL(cs).InsertPackage(new PackageModel { Name = "HSM 1 năm", Status = 1 });
            var contract = new ContractModel { CustomerId = 1, PackageId = 1, Status = 3, ContractType = 1, ContactNumber = "HD01" };
            new ContractBLL(cs).InsertContract(contract);
            Assert.True(contract.Id > 0);

            var bll = new CustomerHSMLicenseBLL(cs);
            var used = new CustomerHSMLicenseModel { CustomerId = 1, Status = 1, ContractId = contract.Id, SerialNumber = "S1", Taxcode = "0101" };
            bll.InsertCustomerHSMLicense(used);
            // S2 has no contract, so the "using" query below skips it. That query needs both the
            // contract and its package to exist.
            bll.InsertCustomerHSMLicense(new CustomerHSMLicenseModel { CustomerId = 1, Status = 2, SerialNumber = "S2" });
            Assert.Equal(2, bll.GetCustomerHSMLicense(1).Count());
            Assert.Equal("S2", bll.GetCustomerHSMLicense(1, 2).Single().SerialNumber);
            // Only the licence whose contract and package exist is returned.
            Assert.Equal(used.Id, bll.GetUsingCustomerHSMLicense(1).Single().Id);

            used.SerialNumber = "S1b";
            bll.UpdateCustomerHSMLicense(used);
            Assert.Equal("S1b", bll.GetCustomerHSMLicense(1, 1).Single().SerialNumber);
            // Updating an id that has no row raises BusinessException instead of silently doing
            // nothing.
            Assert.Throws<BusinessException>(() => bll.UpdateCustomerHSMLicense(new CustomerHSMLicenseModel { Id = 999 }));
        }

        [Fact]
        public void PosLicences()
        {
            var bll = new CustomerPOSLicenseBLL(cs);
            var licence = new CustomerPOSLicenseModel { CustomerId = 4, Status = 1, LicenseDateFrom = new DateTime(2026, 1, 1), LicenseDateTo = new DateTime(2026, 12, 31) };
            bll.InsertCustomerPOSLicense(licence);
            licence.TemporaryDays = 7;
            licence.TemporaryCount = 1;
            bll.UpdateCustomerPOSLicense(licence);
            var stored = bll.GetCustomerPOSLicense(4, 1).Single();
            Assert.Equal(7, stored.TemporaryDays);
            // The second argument filters by status, so asking for status 2 finds nothing.
            Assert.Empty(bll.GetCustomerPOSLicense(4, 2));
            Assert.Throws<BusinessException>(() => bll.UpdateCustomerPOSLicense(new CustomerPOSLicenseModel { Id = 999 }));
        }

        [Fact]
        public void InvoiceLookupCodes()
        {
            int customerId = new CustomerBLL(cs).InsertSeller(new CustomerModel { Name = "Công ty A", Taxcode = "0101234567" }, 0);
            var bll = new CustomerResearchBLL(cs);
            var code = new CustomerResearchModel { Code = "CTYA", CustomerId = customerId, Status = 1, ConnectionString = "data source=a.db" };
            bll.InsertCustomerInvoiceResearch(code);
            // Customer 999 does not exist. This row checks that the admin list joins customers
            // loosely and does not drop the code.
            bll.InsertCustomerInvoiceResearch(new CustomerResearchModel { Code = "NONE", CustomerId = 999, Status = 0 });

            Assert.Equal("0101234567", bll.GetCustomerInvoiceResearch(customerId, 1).Single().CustomerTaxcode);
            // A code whose customer is missing is still listed, with an empty name.
            Assert.Equal("", bll.GetCustomerInvoiceResearchAdmin(0, -1, "NONE").Single().CustomerName);
            int total;
            // The paging search finds the code by the customer's tax code prefix, and total counts
            // all matches. With the final flag set to true, the same search returns nothing.
            Assert.Equal(code.ID, bll.GetCustomerInvoiceResearchWithPaging(out total, 0, 10, "", "0101").Single().ID);
            Assert.Equal(1, total);
            Assert.Empty(bll.GetCustomerInvoiceResearchWithPaging(out total, 0, 10, "", "0101", true));

            // After the status changes to 5, the lookup by customer and status 1 is empty. The
            // update below sets Status back to 1 together with the new code.
            bll.UpdateStatusCustomerInvoiceResearch(new[] { code.ID }, new[] { code.ID }, 5);
            Assert.Empty(bll.GetCustomerInvoiceResearch(customerId, 1));
            code.Code = "CTYA2";
            code.Status = 1;
            bll.UpdateCustomerInvoiceResearch(code);
            Assert.Equal("CTYA2", bll.GetCustomerInvoiceResearchAdmin(code.ID).Single().Code);
        }

        [Fact]
        public void ExportReportRecords()
        {
            var bll = new ExportReportBLL(cs);
            bll.Insert(new ExportReportModel { CustomerId = 3, Types = "BC26", status = "0", PathFile = "bc26.xlsx" });
            // GetByCusId picks a record by customer and report type, and returns null when no
            // record of that type exists.
            var record = bll.GetByCusId(3, "BC26");
            record.status = "1";
            bll.Update(record);
            Assert.Equal("1", bll.GetByCusId(3, "BC26").status);
            Assert.Null(bll.GetByCusId(3, "BC01"));
        }

        [Fact]
        public void ExternalNotices()
        {
            var branch = new BranchModel { CustomerID = 2, Name = "Chi nhánh 1", Taxcode = "0101-001" };
            new CustomerBLL(cs).InsertBrand(branch);
            var bll = new ExternalNoticeBLL(cs);
            // A notice added here is not returned by GetAllSymbolByIvoiceTemptId for customer 2
            // until its status is set to Sign. The empty assertion checks this.
            int id = bll.AddNotice(new ExternalNoticeModel { Tempt = 1, Symbol = "AA/22E" }, 2, 7);
            Assert.Empty(bll.GetAllSymbolByIvoiceTemptId(2));
            bll.UpdateStatusNotice(id, 7, (int)EReleaseStatus.Sign);
            bll.UpdateCurrentNumberNotice(id, 12);
            bll.UpdateBranchNotice(id, 7, branch.Id);
            // Filtering by branch returns only the notice moved to that branch, now with current
            // number 12. GetNotices fills in the branch name from the branch table.
            Assert.Equal(12, bll.GetAllSymbolByIvoiceTemptId(2, branch.Id).Single().CurrentNumber);
            Assert.Equal("Chi nhánh 1", bll.GetNotices(2).Single().BranchName);
            Assert.Throws<BusinessException>(() => bll.UpdateCurrentNumberNotice(999, 1));

            // The sync API writes every column as given.
            int synced = bll.AddExternalNotice(new ExternalNoticeModel { CustomerId = 2, Symbol = "BB/22E", Status = (int)EReleaseStatus.SignBkav, CurrentNumber = 3 });
            var notice = bll.GetNoticeById(synced);
            notice.CurrentNumber = 4;
            bll.UpdateExternalNotice(notice);
            // Both notices are now listed for customer 2, the signed one with 12 and the synced
            // one with 4, ordered by id.
            Assert.Equal(new[] { 12, 4 }, bll.GetAllSymbolByIvoiceTemptId(2).OrderBy(e => e.Id).Select(e => e.CurrentNumber ?? 0));
            bll.DeleteExternalNotice(synced);
            Assert.Null(bll.GetNoticeById(synced));
        }

        [Fact]
        public void PurchaseInvoiceSyncLog()
        {
            var bll = new InputInvoiceSyncActionBLL(cs);
            var run = new InputInvoiceSyncActionModel { Taxcode = "0101", Status = 0, CreateBy = 7, CreateDate = DateTime.Now.AddMinutes(-1) };
            bll.AddInputInvoiceSyncAction(run);
            bll.AddInputInvoiceSyncAction(new InputInvoiceSyncActionModel { Taxcode = "0202", Status = 1, CreateBy = 8, CreateDate = DateTime.Now });
            int total;
            // Page 1 with a size of 1 returns the newer run, "0202", first, while total still
            // counts both runs. Zero and empty fields in the JSON filter mean no filter.
            Assert.Equal("0202", bll.GetInputInvoiceSyncAction(out total, 1, 1, "{\"Id\":0,\"Taxcode\":\"\",\"CreateBy\":0}").Single().Taxcode);
            Assert.Equal(2, total);
            Assert.Equal(run.Id, bll.GetInputInvoiceSyncAction(out total, 1, 10, "{\"Id\":0,\"Taxcode\":\"0101\",\"CreateBy\":7}").Single().Id);
            // A filter that holds only CreateBy works too, so fields left out of the JSON are
            // treated like empty ones.
            Assert.Equal(run.Id, bll.GetInputInvoiceSyncAction(out total, 1, 10, "{\"CreateBy\":7}").Single().Id);

            run.Status = 1;
            run.NumberOfInvoices = 15;
            bll.UpdateInputInvoiceSyncAction(run);
            Assert.Equal(15, bll.GetInputInvoiceSyncActionById(run.Id).NumberOfInvoices);
        }

        [Fact]
        public void SigningLocks()
        {
            var bll = new SignProcessBLL(cs);
            long id = bll.InsertSignProcess(new SignProcessModel { NoticeissuedId = 5, Type = 1 });
            Assert.True(id > 0);
            // A notice already being signed gets no second lock.
            Assert.Equal(0, bll.InsertSignProcess(new SignProcessModel { NoticeissuedId = 5, Type = 1 }));
            bll.InsertSignProcesses(new List<SignProcessModel> { new SignProcessModel { NoticeissuedId = 5, Type = 1 }, new SignProcessModel { NoticeissuedId = 6, Type = 1 } });
            // The batch insert repeats notice 5, yet only notices 5 and 6 show as locked for type
            // 1. Type 2 is checked on its own and has no lock.
            Assert.Equal(2, bll.CheckSignSessionByNoticeIds(new List<int> { 5, 6 }, 1));
            Assert.Equal(0, bll.CheckSignSessionByNoticeId(5, 2));
            Assert.Equal(5, bll.GetSignProcessById(id).NoticeissuedId);
            Assert.Equal(id, bll.GetSignProcessByNoticeId(5, 1).Id);
            Assert.Equal(2, bll.GetAllSignProcessByNoticeIds(new List<int?> { 5, 6 }, 1).Count);

            // Locks are removed by notice and type, not by id, so these new models need no Id.
            bll.DeleteSignProcess(new SignProcessModel { NoticeissuedId = 5, Type = 1 });
            bll.DeleteSignProcesses(new List<SignProcessModel> { new SignProcessModel { NoticeissuedId = 6, Type = 1 } });
            Assert.Equal(0, bll.CheckSignSessionByNoticeIds(new List<int> { 5, 6 }, 1));
        }

        [Fact]
        public void ThirdPartyParameters()
        {
            var bll = new ThirdPartyBLL(cs);
            bll.Add3rdParty(new ThirdPartyModel { UserId = 3, ModuleName = "inputinvoice", ParamName = "verificationCode", ParamValue = "A" });
            var code = bll.Get3rdPartyInputInvoice(3, "verificationCode");
            code.ParamValue = "B";
            bll.Update3rdParty(code);
            // Update3rdParty appends the new value to the stored one with a comma, giving "A,B",
            // instead of replacing it.
            Assert.Equal("A,B", bll.Get3rdPartyInputInvoice(3, "verificationCode").ParamValue);
        }

        [Fact]
        public void DownloadQuotaSpendsTrialFirstAndStopsAtZero()
        {
            var bll = new ThirdPartyBLL(cs);
            bll.Add3rdParty(new ThirdPartyModel { CustomerId = 9, ModuleName = "inputinvoice", ParamName = "downloadtrial", ParamValue = "3" });
            bll.Add3rdParty(new ThirdPartyModel { CustomerId = 9, ModuleName = "inputinvoice", ParamName = "downloadRemain", ParamValue = "10" });
            bll.Add3rdParty(new ThirdPartyModel { CustomerId = 9, ModuleName = "inputinvoice", ParamName = "expiredDate", ParamValue = "2027/01/31" });
            // The usable count is trial plus remaining downloads: 3 + 10 = 13.
            Assert.Equal(13, bll.Get3rdPartyInputInvoiceRemainNumber(9));
            // Spending 5 uses the 3 trial downloads first and then 2 of the remaining 10, leaving
            // trial 0 and remaining 8. A later spend of 20 exceeds the 8 left and stops at 0
            // instead of going negative.
            bll.Update3rdPartyInputInvoiceRemainNumber(9, 5);
            Assert.Equal("0", bll.Get3rdPartyInputInvoice(0, "downloadtrial").ParamValue);
            Assert.Equal(8, bll.Get3rdPartyInputInvoiceRemainNumber(9));
            bll.Update3rdPartyInputInvoiceRemainNumber(9, 20);
            Assert.Equal(0, bll.Get3rdPartyInputInvoiceRemainNumber(9));
            Assert.Equal(new DateTime(2027, 1, 31), bll.Get3rdPartyInputInvoiceExpiredDate(9));

            // One call without a count and one with 2 together raise the download count to 3.
            bll.Update3rdPartyInputInvoiceDownloadCount(9);
            bll.Update3rdPartyInputInvoiceDownloadCount(9, 2);
            Assert.Equal(3, bll.Get3rdPartyInputInvoiceDownloadCount(9));
        }
            /// <summary>
            /// The lock and flag make OldSystems build the legacy databases only once per run, even
            /// if several callers reach it at the same time. All later calls return at once.
            /// </summary>
            private static readonly object oldLock = new object();
        private static bool oldMade;

        /// <summary>
        /// The two old Circular-32 databases TransferBLL reads (App.config HDDTTT32Connection,
        /// EinvoinceTT32Connection), made once per run from the same schema plus the old tblconfig.
        /// </summary>
        private static void OldSystems()
        {
            lock (oldLock)
            {
                if (oldMade) return;
                // Both files are placed in the bin folder, where the App.config connections named
                // in OldSystems' summary expect to find them.
                string hddt = OldDb("einvoince-old-hddt.db"), ehd = OldDb("einvoince-old-einvoince.db");
                var customers = new CustomerBLL(hddt);
                int moved = customers.InsertSeller(new CustomerModel { Name = "Cty HDDT", Taxcode = "0399000002", Status = 1 }, 0);
                customers.InsertSeller(new CustomerModel { Name = "Cty chưa dùng", Taxcode = "0399000003", Status = 1 }, 0);
                new ContractBLL(hddt).InsertContract(new ContractModel { CustomerId = moved, Status = 3, ContractType = 1 });
                customers.InsertBrand(new BranchModel { CustomerID = moved, Name = "CN Hải Phòng" });
                new ProductBLL(hddt).InsertProduct(new ProductModel { ProductName = "Bàn", Unit = "Cái", Price = 1 }, moved, 0);
                // SQLSupport takes the plain connection from App.config, not the entity string.
                // tblconfig is created by hand because the shared schema lacks it, and it holds
                // SoLe = 2, which the transfer test reads back.
                var sql = new SQLSupport(AppSetting("HDDTTT32Connection"));
                sql.ExecuteNonQuery(false, "create table tblconfig (Id INTEGER PRIMARY KEY AUTOINCREMENT, CustomerId int, Code nvarchar, Value nvarchar)");
                sql.ExecuteNonQuery(false, "insert into tblconfig (CustomerId, Code, Value) values (" + moved + ", 'SoLe', '2')");

                int old1 = new CustomerBLL(ehd).InsertSeller(new CustomerModel { Name = "Cty EHD", Taxcode = "0399000001" }, 0);
                using (var db = new EinvoinceEntities(ehd))
                {
                    var range = db.tblNoticeissued.Add(new tblNoticeissued { CustomerId = old1, FromNumber = 1, ToNumber = 100, Status = 2 });
                    var second = db.tblNoticeissued.Add(new tblNoticeissued { CustomerId = old1, FromNumber = 1, ToNumber = 50, Status = 2 });
                    // This first save assigns range.Id and second.Id, which the invoices below
                    // need for NoticeissuedId.
                    db.SaveChanges();
                    db.tblIvoice.Add(new tblIvoice { CustomerID = old1, NoticeissuedId = range.Id, InvoiceNumber = 57 });
                    db.tblIvoice.Add(new tblIvoice { CustomerID = old1, NoticeissuedId = second.Id, InvoiceNumber = 20 });
                    db.SaveChanges();
                }
                oldMade = true;
            }
        }

        private static string AppSetting(string key)
        {
            return System.Configuration.ConfigurationManager.AppSettings[key];
        }

        private static string OldDb(string name)
        {
            return TestDb.Create(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name));
        }

        [Fact]
        public void FindCustomerInOldSystems()
        {
            OldSystems();
            var bll = new TransferBLL(TestDb.Configured());
            Assert.Equal("Cty HDDT", bll.GetOldCustomer("0399000002").Name);
            Assert.Equal("Cty EHD", bll.GetOldCustomer("0399000001").Name);
            // A tax code containing quotes matches no customer and gives null.
            Assert.Null(bll.GetOldCustomer("0399' or ''='"));
            // System 1 has no CurrentNumber column: numbers left = ToNumber - highest invoice number,
            // summed over the ranges (43 + 30).
            Assert.Equal(73, bll.GetSoConLai(1, bll.GetOldCustomer("0399000001").Id));
        }

        [Fact]
        public void TransferCustomerFromOldSystem()
        {
            OldSystems();
            var bll = new TransferBLL(TestDb.Configured());
            var old = bll.GetOldCustomer("0399000002");
            old.CQThue = "10100";
            // A customer model without CQThue is rejected with the tax-authority message, checked
            // before the old-system lookup. Tax code 0399000003 has no contract, so it is rejected
            // as unused.
            Assert.Equal("Chưa có mã cơ quan thuế.", bll.TransferCustomer(new CustomerModel(), "0399000002"));
            Assert.Equal("Khách hàng chưa sử dụng ở hệ thống EHD cũ (chưa có hợp đồng)", bll.TransferCustomer(old, "0399000003"));
            // An empty string means success. A second transfer of the same tax code reports that
            // the customer has already moved.
            Assert.Equal("", bll.TransferCustomer(old, "0399000002"));
            Assert.Equal("Khách hàng đã chuyển. ", bll.TransferCustomer(old, "0399000002"));

            // BLLs built without a connection string use the configured database that
            // TestDb.Configured prepared, which is where the transfer wrote the seller.
            var seller = new CustomerBLL().GetSeller("0399000002");
            Assert.Equal("10100", seller.CQThue);
            Assert.Equal("Bàn", new ProductBLL().GetProducts(seller.Id).Single().ProductName);
            Assert.Equal("2", new ConfigBLL().GetConfigCustomer("SoLe", seller.Id));
            // The moving log for the tax code, asked with 5, holds one entry whose NewId is the
            // branch's id in the new system.
            var branch = new LogBLL().GetMovings("0399000002", 5).Single();
            Assert.Equal("CN Hải Phòng", new CustomerBLL().GetBranch(branch.NewId, seller.Id).Name);
            Assert.Equal("Cty HDDT", bll.GetCustomer("0399000002").Rows[0]["Name"]);
        }
    }
}
