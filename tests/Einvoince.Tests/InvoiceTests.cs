/*
 * Runs the invoice and issuance-notice business layers end to end against the test database whose
 * connection string is held in cs. Each test except LibraryForms calls Seed to build a seller,
 * user, library form, template and approved notice for numbers 1-100, then drives InvoiceBLL and
 * NoticeBLL. Results are checked through the BLL getters or by reading entity sets directly
 * through EinvoinceEntities. Draft, Lines and Issue build invoices that get numbers 1, 2, 3 in
 * creation order, and most expected numbers, counts and refusals follow from that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.Service;
using Xunit;

namespace Einvoince.Tests
{
    /// <summary>Issuance notices and the invoice life cycle (templates, create, number, list, cancel, sign).</summary>
    public class InvoiceTests
    {
        /// <summary>
        /// Used as the seller's tax code, the user name and the template tax code, and again as the
        /// key for the string-based lookups such as ChangeNoticeStatus, RollBackTB03 and
        /// InvoiceByNumber.
        /// </summary>
        private const string Tax = "0109998887";
        /// <summary>
        /// xUnit builds a new class instance for every test, so TestDb.Create runs once per test.
        /// </summary>
        private readonly string cs = TestDb.Create();

        // BLLs built with "" inside InvoiceBLL use the configured database.
        public InvoiceTests() { TestDb.Configured(); }

        /// <summary>
        /// Holds the ids Seed creates so that tests can pass them back into BLL calls.
        /// </summary>
        private class Seller { public int Customer, User, Lib, Tempt, Notice; }

        /// <summary>A seller with a user, a library form, a template and an approved notice 1-100.</summary>
        private Seller Seed()
        {
            var s = new Seller();
            // InsertSeller returns the new customer id.
            s.Customer = new CustomerBLL(cs).InsertSeller(new CustomerModel { Name = "Cty Bán", Taxcode = Tax, Status = 1 }, 1);
            var user = new UserModel { UserName = Tax, FullName = "Kế toán", Email = "kt@x.vn", CustomerId = s.Customer, UserType = 1 };
            new UserBLL(cs).AddUser(user, 1);
            // The id is read from the model after AddUser, so the call is expected to fill in Id.
            s.User = user.Id;
            var bll = new InvoiceBLL(cs);
            // The library form is created with CustomerID 0 and found again by code; Single throws
            // if more than one form with code 01GTKT exists.
            bll.InsertCusInvoiceTempt(new CusIvoiceTemptModel { Name = "Hóa đơn GTGT", Code = "01GTKT", Type = 1, InvoiceType = 1, Status = 1, CustomerID = 0 });
            s.Lib = bll.GetCusInvoiceTemptByCode("01GTKT").Single().Id;
            // The symbol is stored lower-case here while the notice uses C24TAB; CompanyTemplates
            // shows symbols reaching notices upper-cased.
            s.Tempt = bll.AddInvoiceTempt(new InvoiceTemptModel { TemptCode = "1", Symbol = "c24tab", Name = "Cty Bán", Taxcode = Tax, CusivoiceTemptId = s.Lib, type = "1" }, s.Customer, s.User);
            var notices = new NoticeBLL(cs);
            // The range is 1-100 with Number 100, which gives the remaining count of 100 - 2 = 98
            // that later tests expect after two numbers are used.
            s.Notice = notices.AddNotice(new NoticeCustomerModel { IvoiceTemptId = s.Tempt, Symbol = "C24TAB", FromNumber = 1, ToNumber = 100, Number = 100, SendInvoiceType = 1 }, s.Customer, s.User);
            // Tests start from an approved notice; NoticeRegisterEditAndStatus checks that
            // approval moves the template to status 2.
            notices.ApproveNotice(s.Notice, s.User, "tb.pdf");
            return s;
        }

        /// <summary>
        /// The tax amounts are derived from amount: 100000 gives MoneyTax 10000 and TotalMoney
        /// 110000, and -100000 gives -10000 and -110000. TextTotalMoney stays fixed whatever the
        /// amount.
        /// </summary>
        private static InvoiceModel Draft(Seller s, decimal amount = 100000, string guide = null) => new InvoiceModel
        {
            NoticeissuedId = s.Notice, GuideId = guide, DateofInvoice = DateTime.Now, MoneyCode = "VND", ExchangeRate = 1, CompanyName = "Người mua",
            CompanyTaxcode = "0100000001", TotalMoneyNoTax = amount, Tax = 10, MoneyTax = amount / 10, TotalMoney = amount * 1.1m, TextTotalMoney = "Một trăm mười nghìn",
        };

        /// <summary>
        /// One line whose Price is amount / 10 at Number 10, so 10 × 10000 = 100000 matches
        /// TotalMoney; Lines(200000) gives Price 20000.
        /// </summary>
        private static List<InvoiceDetailModel> Lines(decimal amount = 100000) => new List<InvoiceDetailModel>
        {
            new InvoiceDetailModel { ProductName = "Bút bi", Unit = "Cái", Number = 10, Price = amount / 10, TotalMoney = amount, Tax = 10, Type = 1 }
        };

        /// <summary>A new invoice with one line, numbered through the notice.</summary>
        private long Issue(InvoiceBLL bll, Seller s, string guide = null)
        {
            // The invoice is created without a number, and SetInvoiceNumber then hands out the
            // next one, so successive Issue calls on a fresh notice return invoices numbered 1, 2,
            // 3.
            long id = bll.InsertInvoice(Draft(s, guide: guide), s.Customer, s.User, Lines());
            bll.SetInvoiceNumber(id, s.Customer);
            return id;
        }

        /// <summary>
        /// Each read goes through a new InvoiceBLL, separate from the instance that made the
        /// change. A wrong customer id yields null, as GetOneInvoice asserts.
        /// </summary>
        private InvoiceModel Get(long id, int customer) => new InvoiceBLL(cs).GetInvoice(id, customer);

        [Fact]
        public void NoticeListsAndLookups()
        {
            var s = Seed();
            var bll = new NoticeBLL(cs);
            // Seed creates exactly one notice, so the list must hold only that one.
            Assert.Equal(s.Notice, bll.GetNotices(s.Customer).Single().Id);
            // The call with the extra arguments 0 and true returns rows that carry the template
            // code.
            Assert.Equal("1", bll.GetNotices(s.Customer, 0, true).Single().TemptCode);
            Assert.Equal(s.Notice, bll.GetUsingNotice("1", "C24TAB", s.Customer).Id);
            Assert.Equal(s.Notice, bll.GetLastestNotice(s.Tempt, s.Customer).Id);
            Assert.Equal(Tax, bll.GetCustomerByNoticeId(s.Notice).Taxcode);
            Assert.Equal("1", bll.GetInvoiceTempById(s.Tempt).TemptCode);
            // Asking with another customer's id returns null rather than the notice.
            Assert.Null(bll.GetNotice(s.Notice, s.Customer + 1, 0));
        }

        [Fact]
        public void NoticeRegisterEditAndStatus()
        {
            var s = Seed();
            var bll = new NoticeBLL(cs);
            Assert.Equal(2, new InvoiceBLL(cs).GetSample(s.Tempt, s.Customer).Status); // approval put the template in use
            // The second notice covers 101-200 on licence 9 and is not approved.
            int id = bll.AddNotice(new NoticeCustomerModel { IvoiceTemptId = s.Tempt, Symbol = "C24TAC", FromNumber = 101, ToNumber = 200, CustomerLicenseId = 9 }, s.Customer, s.User);
            var added = bll.GetNotice(id, s.Customer, 0);
            // The expected CurrentNumber equals FromNumber minus one, 101 - 1 = 100, and status 1
            // is the unapproved state.
            Assert.Equal(new[] { 1, 100 }, new[] { added.Status, added.CurrentNumber });
            added.ToNumber = 300;
            bll.UpdateNotice(added, s.Customer, s.User);
            // The reason is padded with spaces, and the next assertion expects it stored trimmed.
            bll.DisApproveNotice(id, 3, " Sai ký hiệu ", s.User);
            Assert.Equal("Sai ký hiệu", bll.GetNotice(id, s.Customer, 0).CancelReasons);
            bll.UpdateStatusNotice(id, s.User, 1);
            Assert.Equal(id + "|1|2", bll.ChangeNoticeStatus(Tax, "1", "C24TAC", 1, 2));
            // Shared licence: 500 numbers, 100 + 30 used by the licensed notices.
            bll.UpdateCurrentNumberNotice(id, 130);
            // This moves the customer's notices from licence 9 to licence 10 before the shared
            // count is computed.
            bll.UpdateNoticeChangeCustomerLicense(s.Customer, 9, 10);
            var list = new List<NoticeCustomerModel> { new NoticeCustomerModel { CustomerLicenseId = 10, CustomerLicenseQuantity = 500, CurrentNumber = 130 } };
            // The method fills the list items in place: remain is quantity minus used, 500 - 130 =
            // 370, and ToNumberGeneralUsed is the quantity, 500.
            bll.CalculateNoticeGeneralUsed(list, s.Customer);
            Assert.Equal(new[] { 370, 500 }, new[] { list[0].RemainNumberGeneralUsed, list[0].ToNumberGeneralUsed });
        }

        [Fact]
        public void NoticeCancelRemainingAndRollBack()
        {
            var s = Seed();
            var inv = new InvoiceBLL(cs);
            // These two invoices take numbers 1 and 2; the draft below stays unnumbered.
            long first = Issue(inv, s), second = Issue(inv, s);
            long draft = inv.InsertInvoice(Draft(s), s.Customer, s.User, Lines());
            inv.UpdateInvoiceStatus(first, 2, s.User);
            inv.UpdateInvoiceStatus(second, 2, s.User);
            var bll = new NoticeBLL(cs);
            bll.CancleNotice(s.Notice, 2, s.Customer, s.User); // numbers from 2 on: issued ones go to 7
            // Cancelling from number 2 puts the notice at status 4.
            Assert.Equal(4, bll.GetNotice(s.Notice, s.Customer, 0).Status);
            Assert.Equal(7, Get(second, s.Customer).Status);
            // The rollback returns the notice id with the status change 4->2 and also undoes the
            // invoice change, so invoice 2 returns to status 2.
            Assert.Equal(s.Notice + "|4->2", bll.RollBackTB03(Tax, "1", "C24TAB", s.User, "nhầm"));
            Assert.Equal(2, Get(second, s.Customer).Status);

            // TB03: the notice stops after the last used number and its drafts are deleted.
            bll.CancleNoticeTB03(s.Customer, s.User, s.Notice, "Hết nhu cầu");
            var cancelled = bll.GetNotice(s.Notice, s.Customer, 0);
            // Numbers 1 and 2 are used, so the notice is cut from number 3. The ?? 0 turns a null
            // NumberDelete into a failing comparison instead of an exception.
            Assert.Equal(new[] { 4, 3 }, new[] { cancelled.Status, cancelled.NumberDelete ?? 0 });
            // The unnumbered draft no longer exists after the TB03 cancel.
            Assert.Null(Get(draft, s.Customer));
        }

        [Fact]
        public void CompanyTemplates()
        {
            var s = Seed();
            var bll = new InvoiceBLL(cs); // GetListSamples/GetSamples/GetAllSamples/paging: OUTER APPLY, SQL Server only
            // The template is found with the upper-case symbol although Seed stored it as c24tab.
            Assert.Single(bll.GetInvoiceTemptByInfo(0, s.Customer, 0, "C24TAB", "1"));
            Assert.Single(bll.GetSampleForAdmin(s.Lib));
            var tempt = bll.GetSample(s.Tempt, s.Customer);
            tempt.Symbol = "c24tad";
            bll.UpdateInvoiceTempt(tempt, 0, s.Customer, s.User);
            Assert.Equal("C24TAD", new NoticeBLL(cs).GetNotice(s.Notice, s.Customer, 0).Symbol); // copied upper-cased onto its notices
            // The template is keyed by template code and symbol joined, 1 + C24TAD, and the result
            // uses the form id|2 -> 3 with spaces.
            Assert.Equal(s.Tempt + "|2 -> 3", bll.ChangeInvoiceTemptStatus(Tax, "1C24TAD", 2, 3, s.User, "khóa"));
            // DeleteSample is called with the customer id, and afterwards the template is gone.
            new InvoiceBLL(cs).DeleteSample(s.Customer);
            Assert.Null(bll.GetSample(s.Tempt, s.Customer));
        }

        [Fact]
        public void TemplateChangeHistory()
        {
            var s = Seed();
            var bll = new InvoiceBLL(cs);
            // The returned change record carries the history Id used by every lookup below.
            var change = bll.ChangeInfoInvoiceSample(new InvoiceSampleHistoryModel { Invoice_Sample_Id = s.Tempt, Name = "Cty Mới", Taxcode = Tax, Status = 1 }, s.Customer, s.User);
            Assert.Single(bll.GetListSampleHistories(s.Customer, 0, s.Tempt));
            int total;
            bll.GetListSampleHistoriesWithPaging(out total, 0, 10, s.Customer, 0, 1).ToList();
            // One pending change exists, so the paged call reports a total of 1.
            Assert.Equal(1, total);
            // The template built from the history row keeps the library form id from Seed.
            Assert.Equal(s.Lib, bll.GetSampleFromHistory(change.Id, s.Customer).CusivoiceTemptId);
            Assert.Equal(s.Notice, new NoticeBLL(cs).GetNoticeIdByTemptHistoryId(change.Id, s.Customer));
            // Approval swaps the values: the template takes the new name, the history row keeps the old one.
            bll.ApproveChangeSampleInfo(change.Id, s.Customer, 0);
            Assert.Equal("Cty Mới", bll.GetSample(s.Tempt, s.Customer).Name);
            Assert.Equal("Cty Bán", bll.GetSampleHistory(change.Id, s.Customer).Name);
            // Deleting the only history row leaves the customer's history list empty.
            bll.DeleteSampleInfo(change.Id);
            Assert.Empty(bll.GetListSampleHistories(s.Customer));
        }

        [Fact]
        public void LibraryForms()
        {
            var bll = new InvoiceBLL(cs);
            // This test calls no Seed, so this form is the only library form and deleting it
            // empties GetBasicSamples.
            bll.InsertCusInvoiceTempt(new CusIvoiceTemptModel { Name = "Phiếu xuất kho", Code = "03XKNB", InvoiceType = 6, Status = 1, CQT = true });
            var form = bll.GetCusInvoiceTemptByCode("03XKNB", true).Single();
            Assert.Single(bll.GetCusInvoiceTemptByInvoiceType(6));
            form.Name = "PXK nội bộ";
            bll.UpdateCusInvoiceTempt(form, form.Id);
            Assert.Equal("PXK nội bộ", bll.GetCusInvoiceTemptById(form.Id).Name);
            bll.DeleteLibInvoiceTempt(form.Id);
            Assert.Empty(bll.GetBasicSamples());
        }

        [Fact]
        public void CreateAndUpdateInvoiceWithLines()
        {
            var s = Seed();
            var bll = new InvoiceBLL(cs);
            // The two flags passed here leave the invoice unnumbered, as the assertion on
            // InvoiceNumber shows.
            long id = bll.InsertInvoice(Draft(s), s.Customer, s.User, Lines(), false, true);
            var saved = bll.GetInvoice(id, s.Customer);
            Assert.Equal(new[] { "1", "C24TAB", "Cty Bán" }, new[] { saved.TemptCode, saved.Symbol, saved.SellerCompanyName }); // from notice and template
            Assert.Equal(0, saved.InvoiceNumber); // numbering at creation is off
            Assert.Single(saved.Details);
            // A lookup code is assigned at creation even without a number.
            Assert.False(string.IsNullOrEmpty(saved.IvoiceCode));
            saved.CompanyName = "Người mua mới";
            bll.UpdateInvoice(saved, s.Customer, s.User, Lines(200000));
            var updated = Get(id, s.Customer);
            Assert.Equal("Người mua mới", updated.CompanyName);
            // The update replaces the detail lines instead of appending, leaving one line of
            // 200000.
            Assert.Equal(200000, updated.Details.Single().TotalMoney);
            new NoticeBLL(cs).UpdateStatusNotice(s.Notice, s.User, 5); // numbered out: an edit still passes
            // Validation is expected to pass without throwing.
            new InvoiceBLL(cs).ValidateInvoice(updated, s.Customer, IsCheckHHdv: true);
        }

        [Fact]
        public void ValidationRefusesNegativeAmountsAndDuplicateGuideId()
        {
            var s = Seed();
            var bll = new InvoiceBLL(cs);
            // Draft(s, -100000) gives a negative invoice total and is refused before any line
            // check.
            Assert.Equal("Số tiền hóa đơn không hợp lệ", Assert.Throws<BusinessException>(() => bll.InsertInvoice(Draft(s, -100000), s.Customer, s.User, Lines())).Message);
            // Lines(-100000) gives a line price of -10000, which is refused with a separate
            // message.
            Assert.Equal("Giá của dịch vụ/hàng hóa không hợp lệ", Assert.Throws<BusinessException>(() => bll.InsertInvoice(Draft(s), s.Customer, s.User, Lines(-100000))).Message);
            Issue(bll, s, "G-1");
            // A second invoice with the same GuideId is refused, and the message is prefixed with
            // -1:.
            Assert.Equal("-1:G-1 không duy nhất", Assert.Throws<BusinessException>(() => bll.InsertInvoice(Draft(s, guide: "G-1"), s.Customer, s.User, Lines())).Message);
        }

        [Fact]
        public void LicenceCheckRefusesWithoutValidLicence()
        {
            // The config database is separate from cs, so the licence switch is changed there and
            // restored in finally.
            string configured = TestDb.Configured();
            var config = new ConfigBLL(configured);
            string before = config.GetConfigValue("AllowLicense");
            try
            {
                config.UpdateConfig("AllowLicense", "true");
                var bll = new InvoiceBLL(cs);
                // A cash-register invoice (CMTMTTien 1) needs a licence; this customer has none.
                Assert.StartsWith("Chưa có hợp đồng bản quyền hóa đơn máy tính tiền", Assert.Throws<BusinessException>(() => bll.ValidateLicense(990001, 1)).Message);
                using (var db = new EinvoinceEntities(configured))
                {
                    // An active-status licence that ended a year ago, for a second customer id
                    // with no other rows.
                    db.CustomerLicense.Add(new CustomerLicense { CustomerId = 990002, Status = 2, LicenseDateTo = DateTime.Today.AddYears(-1) });
                    db.SaveChanges();
                }
                Assert.StartsWith("Bản quyền đã hết hạn", Assert.Throws<BusinessException>(() => bll.ValidateLicense(990002)).Message);
            }
            finally
            {
                // A missing original value is restored as false.
                config.UpdateConfig("AllowLicense", before ?? "false");
            }
        }

        [Fact]
        public void NumberingAndLookupCode()
        {
            var s = Seed();
            var bll = new InvoiceBLL(cs);
            long a = bll.InsertInvoice(Draft(s), s.Customer, s.User, Lines());
            // This invoice is loaded before it has a number, so the model overload below has to
            // set InvoiceNumber on the object it is given.
            var second = bll.GetInvoice(bll.InsertInvoice(Draft(s), s.Customer, s.User, Lines()), s.Customer);
            bll.SetInvoiceNumber(a, s.Customer);
            bll.SetInvoiceNumber(second);
            // The model is checked without reloading, so SetInvoiceNumber(model) writes the number
            // into it.
            Assert.Equal(2, second.InvoiceNumber);
            // Nothing is signed yet, so the signed maximum is 0 and the unsigned maximum is 2.
            Assert.Equal(new[] { 0, 2 }, new[] { bll.GetMaxInvoiceNumberSigned(s.Customer, s.Notice), bll.GetMaxInvoiceNumberNoSigned(s.Customer, s.Notice) });
            var notice = new NoticeBLL(cs).GetNotice(s.Notice, s.Customer, 0);
            // The remaining count is 100 - 2 = 98; the test expects 0 from GetNextInvoiceNumber
            // here.
            Assert.Equal(new[] { 98, 0 }, new[] { bll.GetRemainNotice(notice), bll.GetNextInvoiceNumber(notice, s.Customer) });
            // Lookup code: date code, InvoiceCode sequence (6 digits), 2 random characters.
            string code = bll.GetInvoiceCode(s.Customer), next = bll.GetInvoiceCode(s.Customer);
            Assert.Matches(@"\d{6}[A-Z0-9]{2}\d{6}[A-Z0-9]{2}$", code);
            // The six-digit sequence part differs between two calls in a row, so each call
            // advances the sequence.
            Assert.NotEqual(code.Substring(code.Length - 8, 6), next.Substring(next.Length - 8, 6));
            Assert.Equal("TC01", bll.UpdateInvoiceCode(a, s.Customer, "TC01"));
            // The code set on invoice 1 is found again through tax code, template code, symbol and
            // number.
            Assert.Equal("TC01", bll.GetInvoiceCode(Tax, "1", "C24TAB", 1));
        }

        [Fact]
        public void ConcurrentNumberingGivesDistinctNumbers()
        {
            var s = Seed();
            // Eight unnumbered drafts on the same notice, each made through its own BLL.
            var ids = Enumerable.Range(0, 8).Select(i => new InvoiceBLL(cs).InsertInvoice(Draft(s), s.Customer, s.User, Lines())).ToList();
            var start = new System.Threading.Barrier(ids.Count);
            var errors = new System.Collections.Concurrent.ConcurrentQueue<Exception>();
            var threads = ids.Select(id => new System.Threading.Thread(() =>
            {
                var own = new InvoiceBLL(cs); // one request each, on its own context
                // Each thread loads its invoice before the barrier, so only SetInvoiceNumber runs
                // in the overlapping window.
                own.GetInvoice(id, s.Customer);
                // The barrier releases all eight threads at once so the numbering calls overlap.
                start.SignalAndWait();
                // Exceptions are queued because a throw on a worker thread would not fail the test
                // by itself.
                try { own.SetInvoiceNumber(id, s.Customer); } catch (Exception e) { errors.Enqueue(e); }
            })).ToList();
            threads.ForEach(t => t.Start());
            threads.ForEach(t => t.Join());
            Assert.Empty(errors);
            // After sorting, the numbers must be exactly 1 to 8, with no gap and no duplicate.
            Assert.Equal(Enumerable.Range(1, 8), ids.Select(id => Get(id, s.Customer).InvoiceNumber).OrderBy(n => n));
        }

        [Fact]
        public void ClearNumbersKeepsToTheCallersDrafts()
        {
            var s = Seed();
            var bll = new InvoiceBLL(cs);
            long id = Issue(bll, s);
            // Another customer naming this seller's notice has no drafts on it to reset.
            Assert.Throws<BusinessException>(() => bll.ClearInvoiceNumberForUnsignInvoice(s.Notice, s.Customer + 1));
            // The refused call leaves the seller's invoice number unchanged.
            Assert.Equal(1, Get(id, s.Customer).InvoiceNumber);
        }

        [Fact]
        public void GetOneInvoice()
        {
            var s = Seed();
            var bll = new InvoiceBLL(cs);
            long id = Issue(bll, s, "G-8");
            bll.UpdateInvoiceCode(id, s.Customer, "TRACUU8");
            Assert.Equal(id, bll.GetInvoice("G-8", s.Customer).Id);
            Assert.Equal("Bút bi", bll.GetInvoiceByGuideId(s.Customer, "G-8", null).Details.Single().ProductName);
            List<InvoiceDetailModel> lines;
            // The out list returns the detail lines of the found invoices.
            Assert.Equal(id, bll.GetListInvoiceByGuideId(s.Customer, new[] { "G-8" }, out lines).Single().Id);
            Assert.Equal("Bút bi", lines.Single().ProductName);
            Assert.Equal(id, bll.GetInvoiceByCode("TRACUU8").Id);
            // The invoice is found by number 1, symbol, template code and seller tax code.
            Assert.Equal(id, bll.InvoiceByNumber(1, "C24TAB", "1", Tax).Id);
            Assert.Equal(id, bll.GetInvoiceByDomSymNo("1", "C24TAB", s.Customer, 1));
            Assert.Single(bll.GetProductsByListInvoiceId(new[] { id }));
            // Another customer's id returns null for the same invoice id.
            Assert.Null(bll.GetInvoice(id, s.Customer + 1));
        }

        [Fact]
        public void ListsAndCounts()
        {
            var s = Seed();
            var bll = new InvoiceBLL(cs);
            // Numbers 1 and 2; only b is moved to status 2 below.
            long a = Issue(bll, s), b = Issue(bll, s);
            bll.UpdateInvoiceStatus(b, 2, s.User);
            int total;
            // The status filter with page arguments 0 and 1 returns only b.
            Assert.Equal(b, bll.GetInvoices(out total, 0, 1, s.Customer, status: 2).Single().Id);
            Assert.Empty(bll.GetInvoices(out total, 0, 0, s.Customer, symbol: "C24TXX"));
            // With paging arguments 0 and 0, both invoices come back for the matching symbol and
            // template code.
            Assert.Equal(2, bll.GetInvoices(out total, 0, 0, s.Customer, symbol: "C24TAB", temptCode: "1").Count);
            Assert.Single(bll.GetListInvoices(out total, 0, 10, s.Customer, invoiceNumber: 1));
            Assert.Equal(b, bll.GetBuyerInvoices("0100000001", s.Customer).Single().Id); // never status 1
            Assert.Equal(2, bll.GetInvoicesByInfo(s.Customer, canViewInvoices: true).Count());
            Assert.Empty(bll.GetInvoicesByInfo(s.Customer)); // no right to see invoices
            Assert.Equal(b, bll.GetListNotUpdated().Single().Id); // issued, no tax-authority message yet
            var intro = bll.GetIntroInfos(s.Customer);
            // 100 numbers registered, 2 used and 100 - 2 = 98 left.
            Assert.Equal(new[] { 100, 2, 98 }, new[] { intro.TotalNoticeRegister, intro.TotalNoticeUsing, intro.TotalNoticeRemain });
        }

        [Fact]
        public void CancelExplainAndDelete()
        {
            var s = Seed();
            var bll = new InvoiceBLL(cs);
            long a = Issue(bll, s), b = Issue(bll, s);
            // Number 1 cannot be deleted while number 2 still exists.
            Assert.Equal("Hóa đơn lớn hơn chưa xóa", Assert.Throws<BusinessException>(() => new InvoiceBLL(cs).DeleteInvoice(a, s.Customer)).Message);
            bll.DeleteInvoice(b, s.Customer); // archived, number given back
            Assert.Null(Get(b, s.Customer));
            // Deleting number 2 moves CurrentNumber from 2 back to 1.
            Assert.Equal(1, new NoticeBLL(cs).GetNotice(s.Notice, s.Customer, 0).CurrentNumber);
            using (var db = new EinvoinceEntities(cs))
                Assert.Equal(2, db.tblInvoiceDeleted.Single().InvoiceNumber);

            // Cancelling is refused while the invoice is unsigned, and is accepted after status 2
            // is set.
            Assert.Equal("Hóa đơn chưa ký không được phép hủy", Assert.Throws<BusinessException>(() => bll.UpdateNewOrCancelStatus(a, s.Customer, s.User, 0, "x", true)).Message);
            bll.UpdateInvoiceStatus(a, 2, s.User);
            bll.UpdateNewOrCancelStatus(a, s.Customer, s.User, 0, "Sai tên", true);
            Assert.Equal("Sai tên", bll.GetListCancelInvoices(s.Customer).Single().ContentInvoiceDelete);
            Assert.Empty(bll.GetListCancelInvoices(s.Customer, StatusHD: 4)); // not rejected by the authority
            bll.UpdateVoidInvoice(a, "", "", "bienban.pdf", s.User);
            Assert.Equal("bienban.pdf", Get(a, s.Customer).UrlInvoiceDelete);
            // Calling again with false withdraws the cancel request before the explanation flow is
            // tried.
            bll.UpdateNewOrCancelStatus(a, s.Customer, s.User, 0, "", false);
            bll.UpdateNewOrExplanationStatus(a, s.Customer, s.User, 0, "Giải trình", true);
            // The explanation request puts the invoice at status 10; the call after this one uses
            // the defaults.
            Assert.Equal(10, Get(a, s.Customer).Status);
            bll.UpdateNewOrExplanationStatus(a, s.Customer, s.User);
            bll.VoidInvoice(a, s.Customer, s.User, 0, 5, "mua@x.vn", "Hủy", "huy.pdf");
            // Voiding stamps CancleDate.
            Assert.NotNull(Get(a, s.Customer).CancleDate);
        }

        [Fact]
        public void AdminRollbackAndRepair()
        {
            var s = Seed();
            var bll = new InvoiceBLL(cs);
            long a = Issue(bll, s);
            var m = bll.GetInvoice(a, s.Customer);
            m.SignXmlFile = "<HDon/>";
            bll.SellerSignInvoice(m, s.Customer, s.User);
            using (var db = new EinvoinceEntities(cs))
            {
                // The message row uses the invoice id as its own Id, which links it to invoice a.
                db.InvoiceMessage.Add(new InvoiceMessage { Id = a, StatusHD = 1 }); // the authority's "signed" message
                db.SaveChanges();
            }
            // The result starts with the invoice id and status 2, and the rollback clears the
            // stored signature.
            Assert.StartsWith(a + "|2|", bll.RollbackInvoice21(Tax, "1", "C24TAB", 1, s.User, "ký nhầm"));
            Assert.Null(Get(a, s.Customer).SignXmlFile);
            bll.VoidInvoice(a, s.Customer, s.User, 0, 5);
            // Voiding with 5 lets RollbackInvoice52 report the change 5->2.
            Assert.Equal(a + "|5->2", bll.RollbackInvoice52(Tax, "1", "C24TAB", 1, s.User));
            bll.RevertInvoice(a);
            // RevertInvoice brings the invoice back to status 1.
            Assert.Equal(1, Get(a, s.Customer).Status);
        }

        /// <summary>
        /// The subclass exposes InsertSignHSMFail through a public method so the test can call it.
        /// </summary>
        private class HsmLog : InvoiceBLL
        {
            public HsmLog(string cs) : base(cs) { }
            public void Log(SignHSMFailModel model) { InsertSignHSMFail(model); }
        }

        [Fact]
        public void SignaturesAndBookkeeping()
        {
            var s = Seed();
            var bll = new InvoiceBLL(cs);
            // Three invoices numbered 1, 2 and 3, each with its own GuideId for the batch lookup.
            long a = Issue(bll, s, "G-A"), b = Issue(bll, s, "G-B"), c = Issue(bll, s, "G-C");
            // Each signed copy gets distinct XML built from its id.
            Func<long, InvoiceModel> signed = id =>
            {
                var m = bll.GetInvoice(id, s.Customer);
                m.SignXmlFile = "<HDon>" + id + "</HDon>";
                return m;
            };
            // Invoice 2 cannot be signed while invoice 1 is unsigned.
            Assert.Equal("Hóa đơn trước chưa ký", Assert.Throws<BusinessException>(() => bll.SellerSignInvoice(signed(b), s.Customer, s.User)).Message);
            var first = signed(a);
            first.Process = new ProcessOldCircularModel(); // Type 0 (Cancel): Sent, as in a batch
            bll.SellerSignInvoice(first, s.Customer, s.User);
            // With Process set, signing leaves the invoice at status 3.
            Assert.Equal(3, Get(a, s.Customer).Status);
            Assert.False(string.IsNullOrEmpty(Get(a, s.Customer).IvoiceCode)); // signing sets the lookup code
            var toSign = bll.GetListSignInvoiceByGuideIds(s.Customer, new List<string> { "G-B", "G-C" });
            List<InvoiceModel> done;
            // The batch signs 2 and 3 in order and returns an empty string. Without a Process,
            // invoice 3 ends at status 2.
            Assert.Equal("", bll.SellerSignMultiInvoice(toSign.Select(e => signed(e.Id)).ToList(), out done, s.Customer, s.User, false));
            Assert.Equal(2, Get(c, s.Customer).Status);

            var buyer = bll.GetInvoice(a, s.Customer);
            buyer.SignXmlFileBuy = "<HDon>mua</HDon>";
            bll.BuyerSignInvoice(buyer);
            Assert.Equal("<HDon>mua</HDon>", Get(a, s.Customer).SignXmlFileBuy);
            new HsmLog(cs).Log(new SignHSMFailModel { ObjType = "Invoice", ObjID = c.ToString(), CustomerID = s.Customer, ErrorContent = "HSM timeout", OldInvoiceID = b, FailTimes = 1 });

            // Only a and b are marked sent.
            bll.UpdateIsSentInvoice(new List<long> { a, b }, s.Customer);
            Assert.True(Get(a, s.Customer).IsSent);
            bll.UpdateLastConvert(a, s.Customer);
            bll.UpdateLastSendMail(a, s.Customer, "moi@x.vn", "Hóa đơn", "", "", "moi@x.vn");
            Assert.NotNull(Get(a, s.Customer).ConvertDate);
            using (var db = new EinvoinceEntities(cs))
            {
                Assert.Equal("HSM timeout", db.SignHSMFail.Single().ErrorContent);
                var fail = db.SignHSMFail.Single();
                // The logged row keeps b as OldInvoiceID and a FailTimes of 1.
                Assert.Equal(new long?[] { b, 1 }, new long?[] { fail.OldInvoiceID, fail.FailTimes });
                // UpdateLastSendMail writes one send-history row with the given receiver.
                Assert.Equal("moi@x.vn", db.HistorySendEmaill.Single().Receiver);
            }
        }
    }
}
