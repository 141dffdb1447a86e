/*
 * Runs InvoiceBLL against SQLite test databases through adjust and replace links, old-circular
 * processes, warehouse slips, drafts, purchase and supplier invoices, API model conversion and
 * Kafka topic rows, asserting the statuses, numbers and fields each job leaves behind. Most facts
 * call Use first, which seeds a seller, its user, a template and an approved notice, then keeps
 * their ids in s and a bound InvoiceBLL in bll. The helpers Invoice, Issued and St read that
 * shared state, so they only work after Use has run. Where no job writes or exposes the rows
 * involved, a fact reads or seeds them directly through EinvoinceEntities on the same connection
 * string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.Service;
using Xunit;
using Api = Einvoince.Domain.API;
using HDon = Einvoince.Domain.XML.TT78.HDon.HDon;

namespace Einvoince.Tests
{
    /// <summary>InvoiceBLL jobs 14-25: adjust/replace, old-circular rules, warehouse slips, drafts, purchase/supplier invoices, API, Kafka.</summary>
    public class InvoiceProcessTests
    {
        // SQLite connections must not enlist in the jobs' TransactionScope: every reopen would
        // begin a second transaction on the file and wait on the first one's lock.
        private readonly string cs = TestDb.Create().Replace("\"data source=", "\"enlist=False;data source=");
        /// <summary>
        /// Static, so it is built once and every fact and every Use shares it: "C", then the
        /// current two-digit year, then "TAA". Template, notice, slip and draft symbols must all
        /// match it for lookups by template code and symbol to succeed.
        /// </summary>
        private static readonly string Symbol = "C" + DateTime.Now.ToString("yy") + "TAA"; // drafts issue in the symbol's year only
        /// <summary>
        /// Holds the seeded customer id, user id and notice id from the last Use call.
        /// DraftInvoices saves and restores it so that it can seed a second seller in the middle of
        /// a fact.
        /// </summary>
        private (int cus, int user, int notice) s;
        /// <summary>
        /// Replaced on every Use call by an InvoiceBLL bound to the connection string passed to
        /// Use. KafkaTopicSettings declares a local of the same name instead, so this field stays
        /// null there.
        /// </summary>
        private InvoiceBLL bll;

        /// <summary>
        /// xUnit builds a new instance for each fact, so each fact gets its own cs from
        /// TestDb.Create before this constructor runs.
        /// </summary>
        public InvoiceProcessTests() { TestDb.Configured(); } // ConfigBLL reads the configured database

        /// <summary>A seller, its user, a library form, a template and an approved notice 1-100.</summary>
        private void Use(string db, string temptCode = "1", int invoiceType = 1)
        {
            // "0107" followed by six hex characters of a new Guid gives a ten-character code that
            // differs on each call. It doubles as the user name and the library form code, so a
            // second Use on the same database still finds exactly one form when the code is looked
            // up with Single.
            string tax = "0107" + Guid.NewGuid().ToString("N").Substring(0, 6);
            int cus = new CustomerBLL(db).InsertSeller(new CustomerModel { Name = "Công ty A", Taxcode = tax, Status = 1 }, 1);
            var user = new UserModel { UserName = tax, FullName = "Kế toán", Email = "kt@x.vn", CustomerId = cus, UserType = 1 };
            new UserBLL(db).AddUser(user, 1);
            bll = new InvoiceBLL(db);
            // The library form must exist first because the template inserted next takes its id,
            // found again through the tax code.
            bll.InsertCusInvoiceTempt(new CusIvoiceTemptModel { Name = "Mẫu", Code = tax, Type = 1, InvoiceType = invoiceType, Status = 1, CustomerID = 0 });
            int tempt = bll.AddInvoiceTempt(new InvoiceTemptModel { TemptCode = temptCode, Symbol = Symbol, Name = "Công ty A", Taxcode = tax, CusivoiceTemptId = bll.GetCusInvoiceTemptByCode(tax).Single().Id, type = "1" }, cus, user.Id);
            var notices = new NoticeBLL(db);
            // The notice covers numbers 1 to 100 for this template and Symbol. It is approved at
            // the next step with a file name, and the facts draw issued invoice numbers from it.
            int notice = notices.AddNotice(new NoticeCustomerModel { IvoiceTemptId = tempt, Symbol = Symbol, FromNumber = 1, ToNumber = 100, Number = 100, NoticeissuedDate = DateTime.Today }, cus, user.Id);
            notices.ApproveNotice(notice, user.Id, "tb.pdf");
            s = (cus, user.Id, notice);
        }

        /// <summary>
        /// Returns a fresh, unsaved model on each call, so a fact may change one copy (for example
        /// IsAdjusted or Process) without touching later ones. It is tied to the seller and notice
        /// in s.
        /// </summary>
        private InvoiceModel Invoice() => new InvoiceModel
        {
            CustomerID = s.cus, NoticeissuedId = s.notice, DateofInvoice = DateTime.Now, CompanyName = "Khách B", ExchangeRate = 1,
            TotalMoney = 110000, TextTotalMoney = "Một trăm mười nghìn đồng", Details = Lines(), CreateBy = s.user
        };

        /// <summary>
        /// A single line worth 100000, used both as the model's Details and as the separate lines
        /// argument of the insert jobs.
        /// </summary>
        private static List<InvoiceDetailModel> Lines() => new List<InvoiceDetailModel> { new InvoiceDetailModel { ProductName = "Bút bi", Number = 10, TotalMoney = 100000 } };

        /// <summary>
        /// Inserts an invoice, then passes status as VoidInvoice's last argument to move it into
        /// that status. The facts depend on this: ProcessListsAndMovedLinks reads status 6 back for
        /// the invoice made by Issued(6).
        /// </summary>
        private long Issued(int status = 2)
        {
            // Returns the new invoice id, which VoidInvoice then needs together with the seller
            // and user from s.
            long id = bll.InsertInvoice(Invoice(), s.cus, s.user, Lines());
            bll.VoidInvoice(id, s.cus, s.user, 0, status);
            return id;
        }

        /// <summary>
        /// Reads only the Status of an invoice, looked up under the seeded customer.
        /// </summary>
        private int St(long id) => bll.GetInvoice(id, s.cus).Status;

        [Fact]
        public void AdjustmentInvoices()
        {
            Use(cs);
            long oldId = Issued();
            var copy = bll.CopyInvoiceForAdjustOrReplace(bll.GetInvoice(oldId, s.cus), s.user, s.cus);
            var link = new AdjustedInvoiceModel { NoticeissuedId = s.notice, AdjustedNoticeissuedId = s.notice, Type = 2 };
            // AddAdjustedInvoice fills link.Id, which the update and remove calls below then
            // depend on.
            long newId = bll.AddAdjustedInvoice(copy, s.user, oldId, 0, link, Lines());
            // After linking, the old invoice carries IsAdjusted 1 and the new one IsAdjusted 2.
            Assert.Equal(new int?[] { 1, 2 }, new[] { bll.GetInvoice(oldId, s.cus).IsAdjusted, bll.GetInvoice(newId, s.cus).IsAdjusted });
            bll.VoidInvoice(newId, s.cus, s.user, 0, 2);
            // The approval is addressed by the old invoice id and runs after the new invoice has
            // been moved to status 2. It leaves the two status values asserted next.
            bll.ApproveAdjustedInvoice(new AdjustedInvoiceModel { InvoiceId = oldId, CustomerID = s.cus, Status = 2 }, s.user);
            Assert.Equal(new[] { 8, 3 }, new[] { St(oldId), St(newId) });
            bll.UpdateAdjusted(new AdjustedInvoiceModel { Id = link.Id, CustomerID = s.cus, DocumentNo = "BB01" });
            Assert.Equal("BB01", bll.GetAdjustedInvoice(s.cus, oldId).Single().DocumentNo);
            // Removing the link sets both invoices back to the statuses asserted below and clears
            // the old invoice's IsAdjusted.
            bll.RemoveAdjustedLink(link.Id, newId, s.cus);
            Assert.Null(bll.GetAdjustedInvoice(0, oldId, s.cus, true));
            Assert.Null(bll.GetInvoice(oldId, s.cus).IsAdjusted); // its only link is gone
            Assert.Equal(new[] { 2, 5 }, new[] { St(oldId), St(newId) });
            var link2 = new AdjustedInvoiceModel(); // the newer form, in a TransactionScope
            // InsertNewAdjustedInvoice takes a fresh model rather than a copy, and fills link2.Id
            // so that the link can be read back by id.
            long newId2 = bll.InsertNewAdjustedInvoice(Invoice(), s.user, oldId, 0, link2, Lines());
            Assert.Equal(newId2, bll.GetAdjustedInvoice(link2.Id, 0, s.cus).AdjustedInvoiceId);
        }

        [Fact]
        public void ReplacementInvoices()
        {
            Use(cs);
            long oldId = Issued();
            var copy = bll.CopyInvoiceForAdjustOrReplace(bll.GetInvoice(oldId, s.cus), s.user, s.cus);
            var link = new ReplacedInvoiceModel { NoticeissuedId = s.notice, ReplaceNoticeissuedId = s.notice };
            // As in AdjustmentInvoices, the call fills link.Id, which the approval, the update and
            // the remove that follow all use.
            long newId = bll.AddReplaceInvoice(copy, s.user, oldId, 0, link, Lines());
            bll.VoidInvoice(newId, s.cus, s.user, 0, 2);
            // Unlike the adjustment approval, this one is addressed by the link id, not by the
            // invoice id.
            bll.ApproveReplacedInvoice(new ReplacedInvoiceModel { Id = link.Id, CustomerID = s.cus, Status = 2 }, s.user);
            Assert.Equal(new[] { 9, 6 }, new[] { St(oldId), St(newId) });
            bll.UpdateReplaced(new ReplacedInvoiceModel { Id = link.Id, CustomerID = s.cus, DocumentNo = "BB02" });
            Assert.Equal("BB02", bll.GetReplacedInvoice(s.cus, oldId, newId).Single().DocumentNo);
            bll.RemoveReplacedLink(link.Id, newId, s.cus);
            Assert.Null(bll.GetReplaceInvoice(0, oldId, s.cus, true));
            Assert.Equal(new[] { 2, 5 }, new[] { St(oldId), St(newId) });
            var link2 = new ReplacedInvoiceModel();
            long newId2 = bll.InsertNewReplaceInvoice(Invoice(), s.user, oldId, 0, link2, Lines());
            Assert.Equal(newId2, bll.GetReplaceInvoice(link2.Id, 0, s.cus).ReplaceInvoiceId);
            // After the second replacement, the old invoice carries IsChange 1.
            Assert.Equal(1, bll.GetInvoice(oldId, s.cus).IsChange);
        }

        [Fact]
        public void ProcessListsAndMovedLinks()
        {
            Use(cs);
            // Three invoices are issued into statuses 3, 2 and 6. The moved links then point a at
            // b (adjust) and a at c (replace).
            long a = Issued(3), b = Issued(), c = Issued(6);
            // Links exported from another database are copied in, each logged in LogMoving.
            bll.MoveAdjustReplace(
                new List<AdjustedInvoiceModel> { new AdjustedInvoiceModel { Id = 70, InvoiceId = a, AdjustedInvoiceId = b, NoticeissuedId = s.notice, AdjustedNoticeissuedId = s.notice, CustomerID = s.cus, CreateDate = DateTime.Now } },
                new List<ReplacedInvoiceModel> { new ReplacedInvoiceModel { Id = 80, InvoiceId = a, ReplaceInvoiceId = c, NoticeissuedId = s.notice, ReplaceNoticeissuedId = s.notice, CustomerID = s.cus, CreateDate = DateTime.Now.AddMinutes(1) } },
                "0101234567");
            // Every LogMoving row written by the move carries a positive NewId.
            using (var db = new EinvoinceEntities(cs))
                Assert.Equal(2, db.LogMoving.Count(e => e.NewId > 0)); // each with its new link's id
            var all = bll.GetListProcessInvoices(s.cus, -1, -1);
            // Both moved links are listed. The replacement, whose CreateDate is a minute later,
            // comes first, and txtStatus holds the Vietnamese label of each kind.
            Assert.Equal(new[] { "Thay thế", "Điều chỉnh" }, all.Select(e => e.txtStatus));
            Assert.Equal(c, all[0].ProcessedInvoiceId);
            Assert.Equal(6, all[0].InvoiceStatus); // the processed invoice's own status
            // With getAll set to 1, only one of the two links is returned.
            Assert.Single(bll.GetListProcessInvoices(s.cus, -1, -1, getAll: 1));
            Assert.Equal(2, bll.GetListInvoicesDieuChinhThayThe(s.cus).Count); // the older twin
        }

        [Fact]
        public void OldCircularProcesses()
        {
            Use(cs);
            var model = Invoice();
            model.Process = new ProcessOldCircularModel { TemptCode = "01GTKT0/001", Symbol = "AA/20E", InvoiceNumber = 5, Reason = "Sai giá" };
            // AddOldProcess returns the id of the invoice it stores. GetOldProcess and GetInvoice
            // below both take that id.
            long id = bll.AddOldProcess(model, s.cus, s.user, false);
            var process = bll.GetOldProcess(id);
            Assert.Equal(id, bll.GetOldProcessByTemptCodeSymbolNumber(s.cus, "01GTKT0/001", "AA/20E", 5).Id);
            // While Status keeps the value GetOldProcess returned, validation refuses the process
            // with a message that names its symbol.
            Assert.Contains("AA/20E", Assert.Throws<BusinessException>(() => bll.ValidateOldProcess(process)).Message);
            process.Status = 1;
            // With Status 1 the update goes through, and the e-mail argument lands on the invoice.
            bll.UpdateOldProcess(process, s.user, "b@x.vn");
            Assert.Equal("b@x.vn", bll.GetInvoice(id, s.cus).Email);
            process.Status = 2;
            // Status 2 is stored through UpdateOldProcessFile, with an empty file argument, before
            // the plain update is tried again.
            bll.UpdateOldProcessFile(process, "", s.user);
            Assert.Throws<BusinessException>(() => bll.UpdateOldProcess(process, s.user, "")); // no edits once sent
            // The job takes an int id, so the long invoice id is cast. It stores the XML exactly
            // as given.
            bll.BuyerSignOldProcess((int)id, "<Sig/>", "bb.pdf");
            Assert.Equal("<Sig/>", bll.GetOldProcess(id).SignXML);
            bll.DeleteOldProcess((int)id, s.cus);
            Assert.Null(bll.GetOldProcessByTemptCodeSymbolNumber(s.cus, "01GTKT0/001", "AA/20E", 5));
        }

        /// <summary>
        /// Template code "6" only matches a template when the fact seeded it with Use(cs, "6", 4).
        /// GuideId is the key by which the slip jobs find slips again.
        /// </summary>
        private InvoiceXKKVCBNModel Slip(string guide) => new InvoiceXKKVCBNModel { TemptCode = "6", Symbol = Symbol, GuideId = guide, DateofInvoice = DateTime.Now };

        [Fact]
        public void WarehouseSlips()
        {
            // Seeds the template under code "6" with invoice type 4, so that the slips built by
            // Slip find a template.
            Use(cs, "6", 4);
            var slip = Slip("PX1");
            slip.NoticeissuedId = s.notice;
            slip.TransporterName = "Xe 29C";
            var lines = new List<InvoiceXKKVCBNDetailModel> { new InvoiceXKKVCBNDetailModel { ProductName = "Thép", ProductCode = "T1" } };
            var tempt = bll.GetSample(bll.GetInvoiceTemptByInfo(customerId: s.cus).Single().Id, s.cus);
            tempt.BranchAdd = "Số 2 Kho B"; // the slip takes its seller branch from the template
            // The template is saved before the slip is inserted, so the slip's SellerBranchAdd
            // reads "Số 2 Kho B" in the listing asserted below.
            bll.UpdateInvoiceTempt(tempt, 0, s.cus, s.user);
            long id = bll.InsertInvoiceXKKVCNNB(slip, s.cus, s.user, lines);
            var got = bll.GetXKKVCBNInvoice(s.cus, 0, "PX1").Single();
            Assert.Equal(new[] { "Xe 29C", "T1" }, new[] { got.TransporterName, bll.GetXKKVCBNInvoiceDetail(id).Single().ProductCode });
            got.TemptCode = "6"; got.Symbol = Symbol; got.Status = 1; got.TransporterName = "Xe 30A";
            // Template code, symbol and status are set again on the fetched slip before it is
            // passed back for update.
            bll.UpdateInvoiceXKKVBNB(got, s.cus, s.user, lines);
            bll.UpdateInvoiceXKKVBNB(got, s.cus, s.user); // no lines given: the stored ones stay
            Assert.Equal("T1", bll.GetXKKVCBNInvoiceDetail(id).Single().ProductCode);
            var listed = bll.GetInvoiceXKKVCNBByCustomer(s.cus).Single();
            Assert.Equal(new[] { "Xe 30A", "Số 2 Kho B" }, new[] { listed.TransporterName, listed.SellerBranchAdd });
            // The replacement line maps QuantityExport 2 to Number 2.0 and keeps Price 5. Only
            // this one line remains afterwards.
            bll.UpdateXKKVCBNInvoiceDetail(id, s.user, new List<InvoiceXKKVCBNDetailModel> { new InvoiceXKKVCBNDetailModel { ProductName = "Tôn", Price = 5, QuantityExport = 2 } });
            var line = bll.GetXKKVCBNInvoiceDetail(id).Single();
            Assert.Equal(new object[] { "Tôn", 2.0, 5m }, new object[] { line.ProductName, line.Number, line.Price });
            // Replacing and adjusting by GuideId make new slips through the API upsert, numbered after the highest.
            bll.VoidInvoice(id, s.cus, s.user, 0, 2);
            // PX1 is first moved to status 2. Replacing it by GuideId creates PX2 and moves PX1 to
            // status 6.
            bll.ReplaceXKKVCBNInvoice(Slip("PX2"), s.cus, s.user, "PX1");
            var repl = bll.GetXKKVCBNInvoice(s.cus, 0, "PX2").Single();
            Assert.Equal(new[] { 1, 6 }, new[] { repl.InvoiceNumber, St(id) });
            Assert.Equal(new int?[] { 1, 2 }, new int?[] { repl.Status, repl.IsChange }); // the new slip is marked as the replacement and can still be signed
            bll.VoidInvoice(repl.Id, s.cus, s.user, 0, 2);
            var adj = Slip("PX3");
            adj.AdjustedContent = "Thêm hàng";
            adj.AdjustedFile = new byte[] { 1 };
            // A successful adjustment by GuideId returns the Vietnamese success message in
            // APIResult.
            Assert.Equal("Đã tạo hóa đơn điều chỉnh thành công", bll.AdjustXKKVCBNInvoice(adj, s.cus, s.user, "PX2").APIResult);
            // Approval takes the id of the adjust link that points at PX2, and leaves PX2 in
            // status 3.
            bll.ApporveAdjustInvoice(bll.GetAdjustedInvoice(s.cus, repl.Id).Single().Id, s.cus, s.user);
            Assert.Equal(3, St(repl.Id));
            var px4 = Slip("PX4");
            px4.ContractName = "Nguyễn Văn C";
            // PX4 has no notice id, yet the upsert still assigns it a number: 3.
            Assert.Equal(3, bll.UpdateXKKVCBNInvoice(px4, s.cus, s.user).InvoiceNumber);
            Assert.Equal("Nguyễn Văn C", bll.GetXKKVCBNInvoice(s.cus, 0, "PX4").Single().ContractName);
            bll.DeleteXKInvoice("PX4", Symbol, s.cus, s.user); // the last unsigned slip goes
            var empty = Slip("PX5");
            empty.NoticeissuedId = s.notice;
            // A slip with an empty line list is refused.
            Assert.Throws<BusinessException>(() => bll.InsertInvoiceXKKVCNNB(empty, s.cus, s.user, new List<InvoiceXKKVCBNDetailModel>()));
            Assert.Empty(bll.GetXKKVCBNInvoice(s.cus, 0, "PX5")); // refused before the slip is saved
            int total;
            // The count is taken after PX4 has been deleted and PX5 refused.
            Assert.Equal(3, bll.GetListInvoicesPXK(out total, 0, 10, s.cus).Count);
            Assert.True(bll.InsertInvoiceXKKVCNNB(Slip("PX6"), s.cus, s.user, lines) > 0); // no notice id: found by template and symbol
        }

        /// <summary>
        /// The row argument becomes the draft's Id, so that import jobs can match lines to drafts
        /// before anything is saved.
        /// </summary>
        private InvoiceDraftModel Draft(long row = 0) => new InvoiceDraftModel { Id = row, CustomerID = s.cus, TemptCode = "1", Symbol = Symbol, DateofInvoice = DateTime.Now, ExchangeRate = 1 };

        /// <summary>
        /// InvoiceDraftId carries the same row number, so that a list of lines can be split across
        /// several drafts by row.
        /// </summary>
        private static List<InvoiceDetailDraftModel> DraftLines(string name = "Bút bi", long row = 0) =>
            new List<InvoiceDetailDraftModel> { new InvoiceDetailDraftModel { InvoiceDraftId = row, ProductName = name, Number = 10, TotalMoney = 100000 } };

        [Fact]
        public void DraftInvoices()
        {
            Use(cs);
            // SellerCompanyName is not set here; the stored draft carries the seller's name "Công
            // ty A", as the next lines show.
            long id = bll.AddDraftInvoice(Draft(), DraftLines(), s.cus, s.user);
            var draft = bll.GetDraftInvoice(id, s.cus);
            Assert.Equal(new[] { "Công ty A", "Bút bi" }, new[] { draft.SellerCompanyName, draft.Details.Single().ProductName });
            draft.CompanyName = "Khách C";
            // The update replaces the stored lines with the ones given, so only "Giấy" remains.
            bll.UpdateDraftInvoice(draft, DraftLines("Giấy"), s.cus, s.user);
            Assert.Equal("Giấy", bll.GetInvoiceDetailDrafts(id).Single().ProductName);
            // Adding lines to a draft also leaves a single line, now "Mực".
            bll.AddDraftInvoiceDetail(DraftLines("Mực"), id, s.user);
            Assert.Equal("Mực", bll.GetInvoiceDetailDrafts(id).Single().ProductName);
            int total;
            Assert.Equal("Khách C", bll.GetListDraftInvoices(out total, 0, 10, s.cus).Single().CompanyName);
            var bad = Draft();
            // An exchange rate of 1.005 is refused with the message asserted below.
            bad.ExchangeRate = 1.005m;
            Assert.Equal("Tỷ giá không hợp lệ", Assert.Throws<BusinessException>(() => bll.AddDraftInvoice(bad, DraftLines(), s.cus, s.user)).Message);
            var a = s; Use(cs); // another seller's draft, named in the same delete
            long other = bll.AddDraftInvoice(Draft(), DraftLines(), s.cus, s.user);
            s = a;
            // Only ids owned by s.cus are deleted. The other seller's draft and its line survive.
            bll.DeleteDraftInvoice(s.cus, new[] { id, other });
            Assert.Empty(bll.GetListDraftInvoices(s.cus, new List<long> { id }));
            Assert.Empty(bll.GetInvoiceDetailDrafts(id));
            Assert.Single(bll.GetInvoiceDetailDrafts(other)); // the other seller keeps its lines
        }

        [Fact]
        public void DraftImportAndUploadHistory()
        {
            Use(cs);
            // Parsed upload rows carry a row number that their lines point at.
            long id = bll.ImportDraftInvoice(Draft(1), DraftLines("Bút bi", 1), s.cus, s.user);
            Assert.Equal("Bút bi", bll.GetInvoiceDetailDrafts(id).Single().ProductName);
            // Two drafts, rows 1 and 2, each receive the line whose InvoiceDraftId matches their
            // row. An empty string is returned on success.
            Assert.Equal("", new InvoiceBLL(cs).ImportListDraftInvoice(new List<InvoiceDraftModel> { Draft(1), Draft(2) }, DraftLines("Giấy", 1).Concat(DraftLines("Mực", 2)).ToList(), s.cus, s.user));
            // Also run on a fresh InvoiceBLL, with branch 0 and the seeded notice.
            new InvoiceBLL(cs).ImportDraftInvoicesOnAllProcess(new List<InvoiceDraftModel> { Draft(3) }, DraftLines("Thước", 3), s.cus, s.user, 0, s.notice);
            int total;
            var drafts = bll.GetListDraftInvoices(out total, 0, 10, s.cus);
            // The drafts come back in reverse order of import, each holding exactly one line.
            Assert.Equal(new[] { "Thước", "Mực", "Giấy", "Bút bi" }, drafts.Select(d => bll.GetInvoiceDetailDrafts(d.Id).Single().ProductName));
            using (var db = new EinvoinceEntities(cs)) // no job here writes the upload history
            {
                db.UploadHistory.Add(new UploadHistory { CustomerId = s.cus, FileName = "hd.xlsx", TemptCode = "1" });
                db.UploadHistory.Add(new UploadHistory { CustomerId = s.cus, FileName = "px.xlsx", TemptCode = "6" });
                db.SaveChanges();
            }
            var upload = bll.GetUploadHistoryWithPaging(out total, 0, 10, s.cus).Single();
            Assert.Equal("px.xlsx", bll.GetUploadHistoryWithPaging(out total, 0, 10, s.cus, isPXK: true).Single().FileName);
            Assert.Equal("hd.xlsx", bll.GetUploadHistory(s.cus, upload.Id).Single().FileName);
        }

        [Fact]
        public void IssueDraftsAsNumberedInvoices()
        {
            // The seller is seeded in the configured database, so the jobs see the same rows as
            // bll.
            Use(TestDb.Configured()); // the jobs read the draft through new InvoiceBLL("")
            long one = bll.AddDraftInvoice(Draft(), DraftLines(), s.cus, s.user);
            bll.IssueInvoiceNumber(one, s.cus, 0, s.user, false, s.notice);
            Assert.Equal("Bút bi", bll.GetInvoiceByCustomer(s.cus).Single().tblIvoiceDetail.Single().ProductName);
            var ids = new List<long> { bll.AddDraftInvoice(Draft(), DraftLines(), s.cus, s.user), bll.AddDraftInvoice(Draft(), DraftLines(), s.cus, s.user) };
            int finished;
            bll.IssueListInvoiceNumber(out finished, ids, s.cus, 0, s.user, false, s.notice);
            // Two drafts are issued, three invoices exist in total, and no drafts remain.
            Assert.Equal(new[] { 2, 3, 0 }, new[] { finished, bll.GetInvoiceByCustomer(s.cus).Count(), bll.GetListDraftInvoices(s.cus).Count });
        }

        /// <summary>
        /// The default XML has two fee lines, 3000 and 2000, a related invoice number 7, and MCCQT
        /// "M1". The asserts below trace these values.
        /// </summary>
        private static HDon Parse(string xml = "<HDon><DLHDon><TTChung><KHMSHDon>1</KHMSHDon><KHHDon>C25TBB</KHHDon><SHDon>12</SHDon><NLap>2025-03-15</NLap><SBKe>BK1</SBKe><NBKe>2025-03-10</NBKe><HTTToan>TM/CK</HTTToan>"
            + "<TTHDLQuan><KHMSHDCLQuan>1</KHMSHDCLQuan><KHHDCLQuan>C25TBB</KHHDCLQuan><SHDCLQuan>7</SHDCLQuan></TTHDLQuan></TTChung><NDHDon><NBan><Ten>NCC X</Ten><MST>0300000001</MST>"
            + "<SDThoai>0281234</SDThoai></NBan><NMua><Ten>Công ty A</Ten></NMua><DSHHDVu><HHDVu><TChat>1</TChat><THHDVu>Gạo</THHDVu><SLuong>100</SLuong><DGia>20000</DGia>"
            + "<ThTien>2000000</ThTien><TSuat>5%</TSuat></HHDVu></DSHHDVu><TToan><TgTCThue>2000000</TgTCThue><TgTThue>100000</TgTThue><DSLPhi><LPhi><TPhi>3000</TPhi></LPhi><LPhi><TPhi>2000</TPhi></LPhi>"
            + "</DSLPhi><TgTTTBSo>2105000</TgTTTBSo><TgTTTBChu>Hai triệu</TgTTTBChu></TToan></NDHDon></DLHDon><MCCQT>M1</MCCQT></HDon>") => (HDon)new XmlSerializer(typeof(HDon)).Deserialize(new StringReader(xml));

        [Fact]
        public void PurchaseInvoicesRoundTrip()
        {
            Use(cs);
            // TotalServiceAmount is 5000, the sum of the two fees (3000 + 2000). Tax 5 comes from
            // TSuat "5%".
            var model = bll.ConvertInpuInvoiceModel(Parse(), s.cus, DateTime.Now, "https://hoadondientu.gdt.gov.vn/x", 1);
            Assert.Equal(new object[] { 3, 5000m, new DateTime(2025, 3, 15), 2105000m, 5m }, new object[] { model.StatusHD, model.TotalServiceAmount, model.DateofInvoice, model.TotalMoney, model.Details.Single().Tax });
            Assert.True(model.RelatedInvoiceId > 0); // a draft stub stands for the related invoice no. 7
            int id = bll.InsertInputInvoice(model);
            var xml = new StringWriter();
            // Converting back gives a single LPhi whose TPhi is the fee total of 5000, as asserted
            // below.
            new XmlSerializer(typeof(HDon)).Serialize(xml, bll.ConvertInputInvoiceModelToHDon(model));
            var back = Parse(xml.ToString()).DLHDon;
            var nd = back.NDHDon;
            var line = nd.DSHHDVu.HHDVu.Single();
            var t = back.TTChung;
            Assert.Equal(new[] { "C25TBB", "12", "2025-03-15", "BK1", "2025-03-10", "TM/CK", "NCC X", "0281234", "Công ty A", "Gạo", "100", "20000", "5" },
                new[] { t.KHHDon, t.SHDon, t.NLap, t.SBKe, t.NBKe, t.HTTToan, nd.NBan.Ten, nd.NBan.SDThoai, nd.NMua.Ten, line.THHDVu, line.SLuong, line.DGia, line.TSuat });
            Assert.Equal(new[] { "C25TBB", "7" }, new[] { t.TTHDLQuan.KHHDHDCLQuan, t.TTHDLQuan.SHDCLQuan }); // the related invoice no. 7, not its own
            Assert.Equal(new[] { 2000000m, 100000m, 2105000m, 5000m }, new[] { nd.TToan.TgTCThue, nd.TToan.TgTThue, nd.TToan.TgTTTBSo, nd.TToan.DSLPhi.LPhi.Single().TPhi }.Select(decimal.Parse));
            model.Id = id;
            model.Note = "Đã đối chiếu";
            bll.UpdateInputInvoice(model);
            bll.UpdateInputInvoiceStastus(id, 2);
            // Here the date argument is null and an extra trailing 1 is passed.
            // InsertListInputInvoice stores the converted model under s.cus.
            bll.InsertListInputInvoice(new List<InputInvoiceModel> { bll.ConvertInpuInvoiceModel(Parse(), s.cus, null, "https://ncc.vn", 1, 1) }, s.cus);
            using (var db = new EinvoinceEntities(cs))
            {
                var row = db.InputInvoice.Include("InputInvoiceDetail").Single(e => e.Id == id);
                Assert.Equal(new object[] { "Đã đối chiếu", 2, "Gạo", 3 }, new object[] { row.Note, row.Status, row.InputInvoiceDetail.Single().ProductName, db.InputInvoice.Count() });
            }
        }

        [Fact]
        public void SupplierInvoicesAndRelatedProcess()
        {
            Use(cs);
            // TaxID takes MCCQT "M1", InvoiceNumber is parsed from SHDon "12", and TotalMoneyNoTax
            // comes from TgTCThue.
            int id = bll.InsertExternalInvoice(bll.ConvertExternalInvoiceModel(Parse(), s.cus, DateTime.Now, "https://ncc.vn/x", 2, 1));
            var got = bll.GetExternalInvoiceById(id, s.cus);
            Assert.Equal(new object[] { "M1", 1, "NCC X", 12, 2000000m, 2105000m, 20000m },
                new object[] { got.TaxID, got.StatusHD, got.SellerCompanyName, got.InvoiceNumber, got.TotalMoneyNoTax, got.TotalMoney, got.Details.Single().Price });
            got.Note = "Đã nhận";
            bll.UpdateExternalInvoice(got);
            bll.UpdateExternalInvoiceStastus(id, 3);
            got = bll.GetExternalInvoiceById(id, s.cus);
            Assert.Equal(new object[] { "Đã nhận", 3 }, new object[] { got.Note, got.Status });
            int total;
            Assert.Equal(id, bll.GetExternalInvoices(out total, 0, 10, s.cus, "1", "C25TBB", "", 12).Single().Id);
            Assert.Equal(2, bll.GetExternalInvoices(s.cus, "1", "C25TBB", "").Count); // with the stub for no. 7

            // Our own adjusting invoice against the supplier's, and the process documents.
            var inv = Invoice();
            inv.IsAdjusted = 2;
            // IsAdjusted 2 on our invoice sets up an adjustment. The process found by the supplier
            // invoice id records our invoice's id as RelatedInvoiceId.
            long ours = bll.AddAdjustedReplaceExternalInvoice(inv, got, "Giảm giá");
            var process = bll.GetExternalInvoiceRelatedProcess(s.cus, id);
            Assert.Equal(ours, process.RelatedInvoiceId);
            bll.UpdateExternalInvoiceStastus(id, 6); // replaced: no further adjusting
            Assert.Throws<BusinessException>(() => bll.AddAdjustedReplaceExternalInvoice(Invoice(), got, "Thay thế"));
            bll.UpdateExternalInvoiceRelatedProcessInvoiceStatus(s.cus, (int)process.Id, 4);
            Assert.Equal(4, bll.GetExternalInvoiceRelatedProcesses(s.cus, id).Single().InvoiceStatus);
            var doc = new ExternalInvoiceRelatedProcessDocModel { ProcessID = process.Id, Title = "Biên bản", Status = 1 };
            bll.AddExternalInvoiceRelatedProcessDoc(doc, (int)process.Id, s.cus);
            doc.Title = "Biên bản sửa";
            bll.UpdateExternalInvoiceRelatedProcessDoc(doc, (int)process.Id, s.cus);
            Assert.Equal("Biên bản sửa", bll.GetUsingExternalInvoiceRelatedProcessDoc((int)process.Id, 0, s.cus).Title);
            Assert.Equal(2, bll.GetExternalInvoiceRelatedProcessDocs((int)process.Id, 0, -1, s.cus).Count());
            // Every document listed for the process has a stored id, never 0.
            Assert.DoesNotContain(0L, bll.GetExternalInvoiceRelatedProcessDocs((int)process.Id, 0, -1, s.cus).Select(e => e.Id));
            // Filtering by another customer returns no documents.
            Assert.Empty(bll.GetExternalInvoiceRelatedProcessDocs((int)process.Id, 0, -1, s.cus + 1));
            doc.Title = "Biên bản khác"; // under another customer: refused, nothing saved
            Assert.Throws<BusinessException>(() => new InvoiceBLL(cs).UpdateExternalInvoiceRelatedProcessDoc(doc, (int)process.Id, s.cus + 1));
            Assert.Equal("Biên bản sửa", new InvoiceBLL(cs).GetUsingExternalInvoiceRelatedProcessDoc((int)process.Id, 0, s.cus).Title);
        }

        [Fact]
        public void ApiModelConversion()
        {
            Use(cs, "6", 4);
            // KHMSHDon "6" with Symbol selects the seeded slip template. TgTTTBSo 500 becomes the
            // slip's TotalMoney.
            var api = new Api.HDon { TTChung = new Api.TTChung { KHMSHDon = "6", KHHDon = Symbol }, NMua = new Api.NMua { Ten = "Kho B" }, TToan = new Api.TToan { TgTTTBSo = 500 } };
            api.DSHHDVu.HHDVu.Add(new Api.Base.HHDVu { THHDVu = "Thép" });
            var slip = bll.ConvertInvoiceXKKVCBNModel(api, s.cus);
            Assert.Equal(new object[] { s.notice, 1, "Kho B", 500m }, new object[] { slip.NoticeissuedId, slip.InvoiceNumber, slip.CompanyName, slip.TotalMoney });
            Assert.Contains("Thép", slip.DetailsJson);
            Assert.Equal("Kho B", bll.RevertInvoiceXKKVCBNModel(slip).NMua.Ten);
            // Converting with a GuideId that matches no stored slip is refused.
            Assert.Throws<BusinessException>(() => bll.ConvertInvoiceXKKVCBNModel(api, s.cus, "none"));
            slip.GuideId = "PX9"; // a stored slip: the request is mapped over it
            slip.PlaceofExport = "Kho A";
            // Once the slip is saved under PX9, converting with that GuideId returns the stored
            // row's Id. It also keeps fields the request lacks, such as PlaceofExport.
            Assert.Equal(bll.UpdateXKKVCBNInvoice(slip, s.cus, s.user).Id, bll.ConvertInvoiceXKKVCBNModel(api, s.cus, "PX9").Id);
            Assert.Equal("Kho A", bll.ConvertInvoiceXKKVCBNModel(api, s.cus, "PX9").PlaceofExport);
            var hdon = bll.RevertInvoiceModel(Invoice());
            Assert.Equal(new object[] { 110000m, "Khách B", "Bút bi" }, new object[] { hdon.TToan.TgTTTBSo, hdon.NMua.Ten, hdon.DSHHDVu.HHDVu.Single().THHDVu });
        }

        [Fact]
        public void KafkaTopicSettings()
        {
            // Use is not called in this fact. The topic rows are seeded directly for customer 9,
            // branches 0 and 3.
            using (var db = new EinvoinceEntities(cs)) // no job writes these rows
            {
                db.KafkaTopics.Add(new KafkaTopics { CustomerID = 9, BranchId = 0, TopicIn = "in-9", Status = 1 });
                db.KafkaTopics.Add(new KafkaTopics { CustomerID = 9, BranchId = 3, TopicIn = "in-9-3", Status = 1 });
                db.SaveChanges();
            }
            var bll = new InvoiceBLL(cs);
            // GetTopic with no branch argument returns the branch-0 row.
            Assert.Equal(new[] { "in-9", "in-9-3" }, new[] { bll.GetTopic(9).Single().TopicIn, bll.GetTopic(9, 3).Single().TopicIn });
            bll.UpdateTopicUseKafkaOrAPI(9, 0, 1);
            Assert.Equal(1, new InvoiceBLL(cs).GetTopic(9).Single().IsUseKafka);
            // Customer 10 has no topic row, so the update is refused.
            Assert.Throws<BusinessException>(() => bll.UpdateTopicUseKafkaOrAPI(10, 0, 1));
        }
    }
}
