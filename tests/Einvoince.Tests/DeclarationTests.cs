/*
 * Exercises DeclarationBLL end to end, seeding rows directly through TestDb.Seed and then reading
 * results back through the BLL or a new EinvoinceEntities context. Each test follows one
 * lifecycle: registering a declaration and applying the tax authority's replies, building and
 * answering summary tables by invoice or by product, and building, explaining, replying to and
 * mailing error notices. The Taxcode, Serial and Pem constants are shared so that a customer's
 * certificate on file matches the certificate carried by a new declaration. Inside a test the
 * order of calls matters, because later assertions read statuses written by earlier steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.Service;
using Xunit;

namespace Einvoince.Tests
{
    /// <summary>DeclarationBLL: declaration 01/ĐKTĐ, summary table (400), error notice 04/SS (300).</summary>
    public class DeclarationTests
    {
        /// <summary>
        /// Default tax code for seeded customers and for every declaration's MST;
        /// RegisterDeclaration shows a customer with a different tax code being refused this
        /// certificate.
        /// </summary>
        private const string Taxcode = "0101234567";
        /// <summary>
        /// Serial of the test certificate, stored on the customer's tblSignCer row and on the
        /// declaration's CertificateModel, and expected back in the Seri element of the generated
        /// XML.
        /// </summary>
        private const string Serial = "49B3B3FDFB0E8D79EC8757F1C1E672CE9EE80DCC";
        // Self-signed test certificate whose subject is "CN=Cong ty A, UID=MST:0101234567".
        private const string Pem = "-----BEGIN CERTIFICATE-----\n"
            + "MIICRjCCAa+gAwIBAgIUSbOz/fsOjXnsh1fxweZyzp7oDcwwDQYJKoZIhvcNAQELBQAwNDESMBAGA1UEAwwJQ29uZyB0eSBBMR4wHAYKCZImiZPyLGQBAQwOTVNUOjAxMDEyMzQ1NjcwIBcNMjYxMjE0MDkyODQ4WhgPMjEyNjExMjAwOTI4NDhaMDQxEjAQBgNVBAMMCUNvbmcgdHkgQTEeMBwGCgmSJomT8ixkAQEMDk1TVDowMTAxMjM0NTY3MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDpJzWbWw+BCpSSnKwuaduNpwQNholyk6iWbDthyQOL94LNLp4C+RsHTbAuadmMrQXDinsfGmBSE18rc88Vp6oBbv1uHgjkOyC/"
            + "R4JJGEqP6CAKGTMPchOf087yABTmLn6dlM/9cZ2TyemO/2eCoetmN8eOs0z2qwGnowoCNqzDaQIDAQABo1MwUTAdBgNVHQ4EFgQUvnZWMtswwTVR8peddhMLGWtTB8kwHwYDVR0jBBgwFoAUvnZWMtswwTVR8peddhMLGWtTB8kwDwYDVR0TAQH/BAUwAwEB/zANBgkqhkiG9w0BAQsFAAOBgQBpixduQR10tilDx0kinV+H+swSoM6BS3c93D2kJfAF7tyYmbzLM32IG1TF2V4zIUqc7wzDOG+XytdzcDzZ5sJxNm+I2W8eZQ/MGFmYxpW7+bv4DysZ9ra5C+HSP1WblWNpW0LvY+P6xz/OHW4LIAxZxuAZcGJ54lty4mpT4weAew==\n-----END CERTIFICATE-----";

        /// <summary>
        /// xUnit builds a new class instance per fact, so each test gets its own database from
        /// TestDb.Create; tests whose BLL code opens its own connection use TestDb.Configured
        /// instead.
        /// </summary>
        private readonly string cs = TestDb.Create();

        // A customer with the test certificate on file.
        private static int Customer(string db, string taxcode = Taxcode)
        {
            // The customer's Id is read from the row only after it has been seeded.
            int id = Add(db, new tblCustomer { Name = "Công ty A", Taxcode = taxcode }).Id;
            Add(db, new tblSignCer { CustomerId = id, SerialNumber = Serial, Certificate = Pem, Status = 1 });
            return id;
        }

        /// <summary>
        /// Builds a 01/ĐKTĐ declaration for customer cid whose MST is always Taxcode, whatever the
        /// customer's own tax code; that gap is how the certificate mismatch case is produced.
        /// </summary>
        private static DeclarationModel NewDeclaration(int cid)
        {
            var model = new DeclarationModel { CustomerId = cid, MSo = "01/ĐKTĐ-HĐĐT", Ten = "Tờ khai đăng ký", TNNT = "Công ty A", MST = Taxcode, HThuc = 1, CMa = 1, HDGTGT = 1, DDanh = "Hà Nội", NLap = DateTime.Today };
            model.Certs.Add(new CertificateModel { SerialNumber = Serial, Certificate = Pem, IssuedType = 1 });
            return model;
        }

        /// <summary>
        /// Seeds any entity and returns the same instance, so callers can read its Id or keep it
        /// for later comparison.
        /// </summary>
        private static T Add<T>(string db, T row) where T : class
        {
            TestDb.Seed(db, row);
            return row;
        }

        /// <summary>
        /// Seeds an invoice with Status 2 and StatusHD 1 under the given notice; SignXmlFile
        /// carries the number in SHDon so the POS XML test can read it back.
        /// </summary>
        private static tblIvoice Invoice(string db, int cid, int noticeId, int number)
        {
            return Add(db, new tblIvoice { CustomerID = cid, NoticeissuedId = noticeId, InvoiceNumber = number, TemptCode = "1", Symbol = "C26TAA", Status = 2, StatusHD = 1, CMTMTTien = 0, DateofInvoice = DateTime.Today, SignXmlFile = "<HDon><DLHDon><SHDon>" + number + "</SHDon></DLHDon></HDon>" });
        }

        /// <summary>
        /// Registration lifecycle: insert, read, edit, list through three queries, change status,
        /// refuse a mismatched certificate, delete.
        /// </summary>
        [Fact]
        public void RegisterDeclaration()
        {
            int cid = Customer(cs);
            var bll = new DeclarationBLL(cs);
            // InsertDeclaration returns the new id; later calls address the row by this id
            // together with cid.
            int id = bll.InsertDeclaration(NewDeclaration(cid), 1);
            var model = bll.GetDeclaration(id, cid);
            Assert.Equal(Serial, model.Certs.Single().SerialNumber);
            model.Ten = "Tờ khai thay đổi";
            // The model passed back is the one read from the BLL, so its certificate list is the
            // stored one.
            bll.UpdateDeclaration(model, 1);
            Assert.Equal("Tờ khai thay đổi", bll.GetDeclarations(cid).Single().Ten);

            int total;
            // The three listings filter by tax code, by customer id and by admin tax code; each
            // must return exactly the one declaration.
            Assert.Single(bll.GetCustomerDeclarations(out total, 1, Taxcode, Status: 0));
            Assert.Single(bll.GetListDeclarationWithPaging(out total, customerId: cid).ToList());
            Assert.Single(bll.GetListDeclarationAdminWithPaging(out total, taxcode: Taxcode).ToList());
            // Only Status and DateStatusDK are set on this model; afterwards GetDeclarations(cid,
            // 1) finds the row under status 1.
            bll.UpdateDeclarationStatus(new DeclarationModel { Status = 1, DateStatusDK = DateTime.Now }, id);
            Assert.Single(bll.GetDeclarations(cid, 1));

            // The certificate was issued to another tax code: refused.
            int other = Customer(cs, "0109999999");
            // The declaration's MST is still Taxcode; only the customer row, with tax code
            // 0109999999, differs.
            Assert.Throws<BusinessException>(() => bll.InsertDeclaration(NewDeclaration(other), 1));
            // Deletion is scoped by declaration id and customer id; afterwards nothing is listed
            // for cid.
            bll.DeleteDeclaration(id, cid);
            Assert.Empty(bll.GetDeclarations(cid));
        }

        [Fact]
        public void DeclarationXml()
        {
            int cid = Customer(cs);
            var bll = new DeclarationBLL(cs);
            int id = bll.InsertDeclaration(NewDeclaration(cid), 1);
            var xml = XElement.Parse(bll.GenerateDeclarationXML(id, cid));
            Assert.Equal("DLTKhai", (string)xml.Element("DLTKhai").Attribute("Id"));
            // Single throws unless each of the four elements appears exactly once; the values
            // joined with spaces must read MST, name, HDGTGT (1 from NewDeclaration) and the
            // serial.
            Assert.Equal(Taxcode + " Tờ khai đăng ký 1 " + Serial, string.Join(" ", new[] { "MST", "Ten", "HDGTGT", "Seri" }.Select(n => xml.Descendants(n).Single().Value)));
        }

        [Fact]
        public void TaxAuthorityReplies()
        {
            int cid = Customer(cs);
            var bll = new DeclarationBLL(cs);
            int old = bll.InsertDeclaration(NewDeclaration(cid), 1);
            // The old declaration is put at status 4 and a notice is pointed at it, so accepting
            // the new declaration has something to supersede and to move.
            bll.UpdateDeclarationStatus(new DeclarationModel { Status = 4 }, old);
            var notice = Add(cs, new tblNoticeissued { CustomerId = cid, Status = 2, DeclarationId = old });
            int id = bll.InsertDeclaration(NewDeclaration(cid), 1);
            // Replies are matched by original message code MTDGoc "G1"; ObjID holds the new
            // declaration's id as text.
            Add(cs, new Message { MTDiep = "M1", MTDGoc = "G1", ObjID = id.ToString() });

            // A 102 reply with status 2 moves the new declaration to status 2.
            bll.UpdateStatusDeclarationResult("G1", 2, DateTime.Now, "", "", 102);
            // A late 102 for a declaration already past it changes nothing.
            bll.UpdateStatusDeclarationResult("G1", 3, DateTime.Now, "", "", 102);
            Assert.Equal(2, bll.GetDeclaration(id, cid).Status);
            // A 103 reply with status 4 and tax authority code MCCQT1 completes registration.
            bll.UpdateStatusDeclarationResult("G1", 4, DateTime.Now, "", "<TDiep/>", 103, "MCCQT1");

            Assert.Equal(4, bll.GetDeclaration(id, cid).Status);
            // Once the new declaration reaches status 4, the old one, also at 4, is moved to
            // DecalareSuccessAlreadCancel.
            Assert.Equal((int)DeclareStatus.DecalareSuccessAlreadCancel, bll.GetDeclaration(old, cid).Status);
            var moved = new EinvoinceEntities(cs).tblNoticeissued.Single(e => e.Id == notice.Id);
            // The notice that pointed at the old declaration now points at the new one and carries
            // the code from the 103 reply.
            Assert.Equal(id + " MCCQT1", moved.DeclarationId + " " + moved.MCCQT);
            // With no Message row for "unknown" the reply cannot be matched and BusinessException
            // is thrown.
            Assert.Throws<BusinessException>(() => bll.UpdateStatusDeclarationResult("unknown", 4, null, "", "", 103));
        }

        [Fact]
        public void SummaryTableByInvoice()
        {
            int cid = Customer(cs);
            // The notice has LKDLieu "N", SendInvoiceType 2 and LHHoa 9; its two invoices become
            // candidates for a per-invoice table.
            var notice = Add(cs, new tblNoticeissued { CustomerId = cid, LKDLieu = "N", SendInvoiceType = 2, LHHoa = 9 });
            var first = Invoice(cs, cid, notice.Id, 1);
            var second = Invoice(cs, cid, notice.Id, 2);
            var bll = new DeclarationBLL(cs);

            var rows = bll.GetDataFor400Invoice(cid, "N");
            // Candidates come back in invoice id order, first then second.
            Assert.Equal(new long[] { first.Id, second.Id }, rows.Select(e => e.InvoiceID));
            // The candidate rows are passed back unchanged as Details, so the table links exactly
            // these two invoices.
            int id = bll.InsertDeclaration400Invoice(new Declaration400Model { SBTHDLieu = 1, LKDLieu = "N", KDLieu = "14/12/2026", LDau = 1, LHHoa = 9, MST = Taxcode, CustomerID = cid, Details = rows });
            // Invoices in a waiting table are not offered again.
            Assert.Empty(bll.GetDataFor400Invoice(cid, "N"));
            var table = bll.GetDeclaration400Invoice(id, cid);
            // Reading the table back returns both detail lines.
            Assert.Equal(2, table.Details.Count);
            Assert.Single(bll.GetListDeclaration400Invoice(new List<long> { id }, cid));
            int total;
            Assert.Single(bll.GetListDeclaration400WithPaging(out total, customerId: cid, type: 1).ToList());
            // Being only in a table whose status is not yet updated, the first invoice still makes
            // CheckIsTH return false.
            Assert.False(bll.CheckIsTH(cid, new[] { first.Id }));
            Assert.Equal(2, bll.GetInvoiceListByDeclareion400Ids(cid, new[] { first.Id, second.Id }).Count);

            var xml = XElement.Parse(bll.GenerateDeclarationXML400(table));
            Assert.Equal("DLBTHop", (string)xml.Element("DLBTHop").Attribute("Id"));
            // Each DLieu line carries its invoice's number in SHDon, in detail order: "1" then
            // "2".
            Assert.Equal(new[] { "1", "2" }, xml.Descendants("DLieu").Select(e => (string)e.Element("SHDon")));

            // After this call stores status 2 and the signed XML, DeleteDeclaration400 throws.
            bll.UpdateDeclaration400Status(id, 2, 1, "<?xml version=\"1.0\" encoding=\"utf-8\"?><BTHDLieu/>");
            Assert.Throws<BusinessException>(() => bll.DeleteDeclaration400(id));
            // The reply names the second line (DLieu[1]) as wrong.
            bll.UpdateStatusAndMoTaLoi400(id, "Lỗi", 5, "<TDiep><DLieu><KHLKhac><DSLDo><LDo><MTLoi>DLieu[1] sai MST</MTLoi></LDo></DSLDo></KHLKhac></DLieu></TDiep>");
            using (var ctx = new EinvoinceEntities(cs))
            {
                var wrong = ctx.tblIvoice.Single(e => e.Id == second.Id);
                // The index is stripped from the message, "DLieu[1] sai MST" becoming "DLieu sai
                // MST", and the invoice's StatusHD becomes 4.
                Assert.Equal("4 DLieu sai MST", wrong.StatusHD + " " + wrong.MTLoi);
                // The table's own error names the invoice as template code, symbol and number: "1"
                // + "C26TAA" + "-2".
                Assert.Equal("Hóa đơn sau không hợp lệ: 1C26TAA-2", ctx.Declaration400.Single(e => e.ID == id).MTLoi);
            }
            // At status 5, after the error reply, deletion no longer throws as it did at status 2.
            new DeclarationBLL(cs).DeleteDeclaration400(id);
            Assert.Empty(bll.GetListDeclaration400(cid));

            // Two notices, the second's invoice taken per item: each invoice is listed once.
            int c2 = Customer(cs, "0102222222");
            var n1 = Add(cs, new tblNoticeissued { CustomerId = c2, LKDLieu = "N", SendInvoiceType = 2, LHHoa = 9 });
            var n2 = Add(cs, new tblNoticeissued { CustomerId = c2, LKDLieu = "N", SendInvoiceType = 2, LHHoa = 9 });
            Invoice(cs, c2, n1.Id, 1);
            // This invoice carries InvoiceType 1 and InvoiceTypeType 2 and belongs to the second
            // notice; it must appear once, after invoice 1.
            Add(cs, new tblIvoice { CustomerID = c2, NoticeissuedId = n2.Id, InvoiceNumber = 2, TemptCode = "1", Status = 2, StatusHD = 1, CMTMTTien = 0, InvoiceType = 1, InvoiceTypeType = 2 });
            Assert.Equal(new int?[] { 1, 2 }, bll.GetDataFor400Invoice(c2, "N").Select(e => e.InvoiceNumber));
            // An adjusting invoice with no adjustment record is listed, with no related invoice.
            Add(cs, new tblIvoice { CustomerID = c2, NoticeissuedId = n1.Id, InvoiceNumber = 3, TemptCode = "1", Status = 3, StatusHD = 1, CMTMTTien = 0 });
            // Single also checks that invoice 3 is listed exactly once.
            Assert.Null(bll.GetDataFor400Invoice(c2, "N").Single(e => e.InvoiceNumber == 3).LHDCLQuan);
        }

        [Fact]
        public void SummaryTableByProductAndPos()
        {
            // GenerateDeclarationXML400ForPOS reads invoices through new InvoiceBLL(""): configured database.
            string db = TestDb.Configured();
            int cid = Customer(db);
            var notice = Add(db, new tblNoticeissued { CustomerId = cid, LKDLieu = "N", SendInvoiceType = 2, LHHoa = 1 });
            var invoice = Invoice(db, cid, notice.Id, 7);
            // Two detail lines of product SP1 at the same 10% rate, to be merged into one row.
            Add(db, new tblIvoiceDetail { IvoiceId = invoice.Id, ProductCode = "SP1", ProductName = "Bút", Number = 2, TotalMoney = 40000, Tax = 10 });
            Add(db, new tblIvoiceDetail { IvoiceId = invoice.Id, ProductCode = "SP1", ProductName = "Bút", Number = 3, TotalMoney = 60000, Tax = 10 });
            var bll = new DeclarationBLL(db);

            var rows = bll.GetDataFor400Product(cid, 0, "N");
            // Quantities add up: 2 + 3 = 5.
            Assert.Equal(5, rows.Single().Number);
            // 40000 + 60000 = 100000 before tax, plus 10% tax, gives 110000.
            Assert.Equal(110000m, rows.Single().TotalMoney);
            var lines = new List<Declaration400DetailModel> { new Declaration400DetailModel { InvoiceID = invoice.Id, TemptCode = "1", Symbol = "C26TAA", InvoiceNumber = 7 } };
            // Aggregated product rows go in as Details, while the invoices behind them are passed
            // separately as lines.
            int id = bll.InsertDeclaration400Product(new Declaration400Model { SBTHDLieu = 1, LKDLieu = "N", KDLieu = "14/12/2026", LDau = 1, LHHoa = 1, LTH = 1, CustomerID = cid, MST = Taxcode, Details = rows }, lines);
            // Once the table exists, that invoice's products are no longer offered.
            Assert.Empty(bll.GetDataFor400Product(cid, 0, "N"));
            Assert.Equal("SP1", bll.GetDeclaration400Product(id, cid).Details.Single().ProductCode);
            Assert.Equal(id, bll.GetDeclaration400ProductByKDLandLKDL(cid, "N", "14/12/2026").ID);
            // The lookup matches period type and period text; an unmatched period throws
            // BusinessException.
            Assert.Throws<BusinessException>(() => bll.GetDeclaration400ProductByKDLandLKDL(cid, "N", "01/01/2000"));
            var list = new List<InvoiceListModel> { new InvoiceListModel { Id = invoice.Id }, new InvoiceListModel { Id = invoice.Id + 1000 } };
            // IsCreatedSummaryTable is set per list item: true for the invoice in the table, false
            // for an id with no table row.
            bll.ReadAndSetStatusSummaryTable(list, cid);
            Assert.Equal(new[] { true, false }, list.Select(e => e.IsCreatedSummaryTable));

            // The POS XML is built from the lines alone; its root has Id "DLieu" and embeds the
            // invoice's stored HDon, so SHDon reads 7.
            var pos = XElement.Parse(bll.GenerateDeclarationXML400ForPOS(new Declaration400Model { Details = lines }));
            Assert.Equal("DLieu", (string)pos.Attribute("Id"));
            Assert.Equal("7", (string)pos.Element("HDon").Element("DLHDon").Element("SHDon"));

            // The 206 reply lists the invoice as wrong.
            bll.UpdateStatusAndMoTaLoi206(id, 5, "<TDiep><DLieu><LHDMTTien><DSLDo><LDo><MTLoi>1;C26TAA;7;Sai đơn giá</MTLoi><HDXLy>1</HDXLy></LDo></DSLDo></LHDMTTien></DLieu></TDiep>");
            var ctx = new EinvoinceEntities(db);
            Assert.Equal("Sai đơn giá", ctx.Declaration400Invoice.Single(e => e.Declaration400Id == id).MTLoi);
            // The matched invoice gets StatusHD 4, as with the per-invoice reply.
            Assert.Equal(4, ctx.tblIvoice.Single(e => e.Id == invoice.Id).StatusHD);
            // The table itself keeps the whole unsplit error text.
            Assert.Equal("1;C26TAA;7;Sai đơn giá", ctx.Declaration400.Single(e => e.ID == id).MTLoi);

            // One product at two tax rates stays on two rows, each taxed at its own rate.
            int c2 = Customer(cs);
            var n2 = Add(cs, new tblNoticeissued { CustomerId = c2, LKDLieu = "N", SendInvoiceType = 2, LHHoa = 1 });
            var inv2 = Invoice(cs, c2, n2.Id, 8);
            Add(cs, new tblIvoiceDetail { IvoiceId = inv2.Id, ProductCode = "SP1", ProductName = "Bút", Number = 1, TotalMoney = 100, Tax = 10 });
            Add(cs, new tblIvoiceDetail { IvoiceId = inv2.Id, ProductCode = "SP1", ProductName = "Bút", Number = 1, TotalMoney = 100, Tax = 5 });
            // Products without a code, beside one with a code, each keep their own row.
            Add(cs, new tblIvoiceDetail { IvoiceId = inv2.Id, ProductName = "Vở", Number = 1, TotalMoney = 100, Tax = 10 });
            Add(cs, new tblIvoiceDetail { IvoiceId = inv2.Id, ProductName = "Thước", Number = 1, TotalMoney = 100, Tax = 10 });
            var rows2 = new DeclarationBLL(cs).GetDataFor400Product(c2, 0, "N");
            // Each row's tax is its own 100 times its own rate: 10 at 10%, 5 at 5%, and 10 for
            // each product without a code.
            Assert.Equal(new decimal?[] { 10, 5, 10, 10 }, rows2.Select(e => e.AmountTax));
            // Rows follow the order in which the detail lines were seeded.
            Assert.Equal("Bút Bút Vở Thước", string.Join(" ", rows2.Select(e => e.ProductName)));
        }

        [Fact]
        public void ErrorNotice()
        {
            int cid = Customer(cs);
            // Invoice number 5 is seeded under notice id 1.
            var invoice = Invoice(cs, cid, 1, 5);
            var bll = new DeclarationBLL(cs);
            int id = bll.InsertDeclaration300TT32(new Declaration300Model { TNNT = "Công ty A", MST = Taxcode, CustomerID = cid });
            // Cancel line, Type 5, tied to the invoice; the second line, Type 6, has no invoice
            // id.
            int cancel = bll.InsertDeclaration300DetailTT32(new Declaration300DetailModel { ParentID = id, TemptCode = "1", Symbol = "C26TAA", InvoiceNumber = 5, InvoiceID = invoice.Id, Type = 5, Status = 1 });
            bll.InsertDeclaration300DetailTT32(new Declaration300DetailModel { ParentID = id, InvoiceNumber = 6, Type = 6 });

            Assert.Equal(2, bll.GetDeclaration300ByCustomer(cid).Single().Details.Count);
            int total;
            // strInvoiceNumber joins the detail lines' invoice numbers with "; ".
            Assert.Equal("5; 6", bll.GetListDeclarationSSWithPaging(out total, 0, 10, cid).Single().strInvoiceNumber);
            // Finds the notices that have a detail line referring to this invoice id.
            Assert.Equal(id, bll.GetDeclarationSS04FromDetail(cid, (int)invoice.Id).Single().ID);
            bll.UpdateNoteDeclarationSS04(cancel, "Giải trình", cid);
            Assert.Equal("Giải trình", bll.GetDeclaration300DetailForSign(id).Single(e => e.ID == cancel).Note);
            // Note updates are scoped to the customer; another customer id throws.
            Assert.Throws<BusinessException>(() => bll.UpdateNoteDeclarationSS04(cancel, "x", cid + 1));
            // A fresh instance, as a request would have: this one already tracks the cancel line.
            new DeclarationBLL(cs).CopyExplainationSS04(id, cid);
            // Copying adds a second notice for the customer.
            Assert.Equal(2, bll.GetDeclaration300ByCustomer(cid).Count);
            Assert.Equal(id, bll.GetDeclaration300ByIds(new List<int> { id }).Single().ID);
            bll.UpdateInvocieWhenSign300(cid, new long?[] { invoice.Id });

            // Sent (status 3, which no job here sets): the 301 reply accepts the cancel line.
            using (var ctx = new EinvoinceEntities(cs))
            {
                ctx.Declaration300.Single(e => e.ID == id).Status = 3;
                ctx.SaveChanges();
            }
            // Status 3 alone does not make IsSentDeclaration true; the 301 reply below does.
            Assert.False(bll.IsSentDeclaration(invoice.Id, cid));
            var reply = new TBao { DLTBao = new DLTBao { CDanh = "Chi cục trưởng" }, STBao = new STBao { So = "301/1", NTBao = "2026-12-14" } };
            // The reply line matches the cancel line by template code, symbol and number, with
            // TTTNCCQT "1".
            var lines = new DSHDon { HDon = new List<HDon> { new HDon { KHMSHDon = "1", KHHDon = "C26TAA", SHDon = "5", TTTNCCQT = "1" } } };
            new DeclarationBLL(cs).UpdateStatus300WhenReceive301(id, reply, "", "<TBao/>", lines);
            Assert.True(bll.IsSentDeclaration(invoice.Id, cid));
            Assert.True(new DeclarationBLL(cs).IsSentVoidDeclaration(invoice.Id, cid));
            // The reply's So value is stored on the notice as SoTax, and the invoice is flagged
            // IsSS.
            Assert.Equal("301/1", new EinvoinceEntities(cs).Declaration300.Single(e => e.ID == id).SoTax);
            Assert.True(new EinvoinceEntities(cs).tblIvoice.Single(e => e.Id == invoice.Id).IsSS);
        }

        [Fact]
        public void SendErrorNoticeByMail()
        {
            // SendDeclaration builds its BLLs with "": configured database.
            string db = TestDb.Configured();
            int cid = Customer(db);
            var invoice = Invoice(db, cid, 1, 42);
            var bll = new DeclarationBLL(db);
            int id = bll.InsertDeclaration300TT32(new Declaration300Model { TNNT = "Công ty A", MST = Taxcode, CustomerID = cid });
            bll.InsertDeclaration300DetailTT32(new Declaration300DetailModel { ParentID = id, InvoiceNumber = 42, InvoiceID = invoice.Id });
            // Another customer's notice is refused as such.
            Assert.Equal("Hóa đơn không thuộc công ty", Assert.Throws<BusinessException>(() => bll.SendDeclaration(id, cid + 1, "B", "b@example.com")).InnerException.Message);
            // SmtpReceiver collects mail locally; its Port goes into the customer's email
            // configuration below.
            using (var receiver = new SmtpReceiver())
            {
                using (var ctx = new EinvoinceEntities(db))
                {
                    // Config rows are added only when absent, since the configured database may
                    // already hold them.
                    if (!ctx.Config.Any(e => e.Id == "InvoiceNumberLength")) ctx.Config.Add(new Config { Id = "InvoiceNumberLength", DefaultValue = "7" });
                    // The mail template uses the [InvoiceNumber] and [CompanyName] placeholders.
                    if (!ctx.ConfigAdmin.Any(e => e.Id == "MailDeclaration300Content")) ctx.ConfigAdmin.Add(new ConfigAdmin { Id = "MailDeclaration300Content", Value = "TBSS hóa đơn [InvoiceNumber] của [CompanyName]" });
                    // A Type "1" email configuration pointing at the local receiver; the password
                    // is stored Base64-encoded.
                    ctx.tblEmailConfig.Add(new tblEmailConfig { CustomerId = cid, Type = "1", ServerMail = "127.0.0.1", Port = receiver.Port, Email = "Cong ty A <a@example.com>", PasswordEmail = Convert.ToBase64String(new byte[] { 49 }) });
                    ctx.SaveChanges();
                }
                // The attachment is named after the notice id; the mail must carry this name and
                // the file's content in Base64.
                string file = Path.Combine(Path.GetTempPath(), "TBSS-" + id + ".xml");
                File.WriteAllText(file, "<TBao>04/SS</TBao>");

                bll.SendDeclaration(id, cid, "Công ty A", "b@example.com", title: "Thông báo sai sót", content: "", files: new[] { file });

                // Exactly one message must have been received.
                string mail = receiver.Messages.Single();
                Assert.Contains("b@example.com", mail);
                Assert.Contains("TBSS-" + id + ".xml", mail);
                Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(file)), mail);
            }
        }
    }
}
