/*
 * Exercises the personal-income-tax withholding workflow end to end: layouts and templates,
 * number-range notices, withholding documents, the registration declaration, error notices,
 * tax-authority messages and contracts. The private helpers are meant to be chained in order.
 * Customer inserts a seller. Notice builds a layout, a template, the template's approval and a
 * notice over numbers 1..50. Document inserts a new document under that notice. Sign numbers that
 * document and marks it signed. Each test works under its own customer id or tax code (9101..9108,
 * 0109104..0109108), so its queries see only its own rows in the shared database.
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
    /// <summary>
    /// Personal-income-tax withholding documents. Several of these BLLs take no connection string,
    /// so all tests use the configured database, each with its own customer.
    /// </summary>
    public class PitTests
    {
        // Self-signed, subject "CN=MST 0109105".
        private const string Pem = "-----BEGIN CERTIFICATE-----\nMIIBhTCCAS+gAwIBAgIUG+7Czr+m/nZ1iKe3DgR9A55NIFwwDQYJKoZIhvcNAQELBQAwFjEUMBIGA1UEAwwLTVNUIDAxMDkxMDUwIBcNMjYxMjE0MDk0NjA3WhgPMjEyNjExMjAwOTQ2MDdaMBYxFDASBgNVBAMMC01TVCAwMTA5MTA1MFwwDQYJKoZIhvcNAQEBBQADSwAwSAJBANpALfXKD9IgjLW8OAT6ddPzQkTF7dWvBlE/6DXvyjQsHFRy"
            + "x05KAsk77f+3wfrackY6SFDvuH7QdTMDYA00QQ8CAwEAAaNTMFEwHQYDVR0OBBYEFF8B0d8Z7+LBp1VA5InRqnTZQibFMB8GA1UdIwQYMBaAFF8B0d8Z7+LBp1VA5InRqnTZQibFMA8GA1UdEwEB/wQFMAMBAf8wDQYJKoZIhvcNAQELBQADQQB2nxx/QTqPsfZdqhpbDdpkBfbyzXlvQTSjpHfvOWN6KoAH+x4MiRvhSLYM79APDS7+fFMV5IqxqYxn2ekMzlnB\n-----END CERTIFICATE-----";
        /// <summary>
        /// Every test writes into this one configured database and nothing here removes the rows,
        /// so the distinct per-test customers are what keep the assertions counting only their own
        /// data.
        /// </summary>
        private readonly string cs = TestDb.Configured();

        /// <summary>
        /// Returns the id InsertSeller gives the new seller; tests pass it on as cid to Notice,
        /// Document and the declaration BLLs.
        /// </summary>
        private int Customer(string taxcode)
        {
            return new CustomerBLL(cs).InsertSeller(new CustomerModel { Name = "Cty " + taxcode, Taxcode = taxcode, Status = 1 }, 1);
        }

        /// <summary>
        /// Writes an entity directly through the context, with no BLL rules applied. SaveChanges
        /// fills the generated key before the row is returned, which is how form.Id is known at
        /// 264; the context is disposed right after.
        /// </summary>
        private T Add<T>(T row) where T : class
        {
            using (var db = new EinvoinceEntities(cs))
            {
                db.Set<T>().Add(row);
                db.SaveChanges();
                return row;
            }
        }

        /// <summary>A system layout, an approved template and an approved notice 1..50.</summary>
        private static PersonIncomeTaxNoticeIssuedModel Notice(int cid, string symbol)
        {
            // The layout code is "CT" + cid because InsertCusDocumentTempt refuses a repeated code
            // (checked at 80). The template's tax code is "010" + cid, e.g. 9102 gives "0109102",
            // and Document reuses the same rule for TCMST. The template must be approved before
            // the notice is added, and the notice is inserted with status 2 over 1..50. Its Id,
            // filled by the insert, is what Document later links to.
            var tempts = new PersonalIncomeTaxTemptBLL();
            int layout = tempts.InsertCusDocumentTempt(new CusIvoiceTemptModel { Code = "CT" + cid, Type = 3, InvoiceType = 3, Status = 1 });
            int tempt;
            tempts.SavePersonalIncomeTaxTempt(new PersonalIncomeTaxTemptModel { CustomerID = cid, Taxcode = "010" + cid, TemptCode = "03/TNCN", Symbol = symbol, CusDocumentTemptId = layout }, out tempt);
            tempts.ApproveChangeSampleInfo(new PersonalIncomeTaxTemptModel { Id = tempt });
            var notice = new PersonIncomeTaxNoticeIssuedModel { CustomerId = cid, PersonalIncomeTaxTemptId = tempt, Symbol = symbol, Number = 50, FromNumber = 1, ToNumber = 50, NoticeissuedDate = DateTime.Today, Status = 2 };
            new PersonIncomeTaxNoticeIssuedBLL().InsertPersonIncomeTaxNoticeIssued(notice);
            return notice;
        }

        /// <summary>A new document (status 1) under the notice.</summary>
        private static long Document(PersonalIncomeTaxBLL bll, PersonIncomeTaxNoticeIssuedModel notice)
        {
            long id;
            // TCMST follows the same "010" + cid rule as the template so the document matches it.
            // Thangs holds the months as a comma list. SThue 1234.5 is the value later read back
            // from the generated XML at 181.
            bll.InsertPersonalIncomeTax(new PersonalIncomeTaxModel
            {
                CustomerId = notice.CustomerId, NoticeissuedId = notice.Id, Status = 1, THDon = "03/TNCN", MSCTu = "03/TNCN", KHCTu = notice.Symbol, 
                TCMST = "010" + notice.CustomerId, NNTTen = "Nguyen B", NNTMST = "8000000001", NNTCNCTru = 1, Thangs = "1,2,3", Nam = 2025, TTNCThue = 3000m, SThue = 1234.5m
            }, 1, out id);
            return id;
        }

        /// <summary>Numbers the document and marks it signed (status 2).</summary>
        private static PersonalIncomeTaxModel Sign(PersonalIncomeTaxBLL bll, long id, int cid)
        {
            // Numbers the document first, then reads it back so the model carries the assigned
            // SCTu and NLap; the error-notice test copies those into its detail line at 365.
            bll.UpdateVoucherNumber(id, cid, 1);
            var doc = bll.GetPersonalIncomeTax(id, cid);
            doc.Status = 2;
            bll.UpdatePersonalIncomeTax(doc, 1);
            return doc;
        }

        [Fact]
        public void TemplatesLayoutsAndChangeRequests()
        {
            // The first insert sets Status 1; the repeat with the same code "L9101" must throw
            // whatever its other fields are.
            var bll = new PersonalIncomeTaxTemptBLL();
            int layout = bll.InsertCusDocumentTempt(new CusIvoiceTemptModel { Code = "L9101", Type = 3, InvoiceType = 3, Status = 1 });
            Assert.Throws<BusinessException>(() => bll.InsertCusDocumentTempt(new CusIvoiceTemptModel { Code = "L9101", Type = 3, InvoiceType = 3 }));
            var model = bll.GetCusDocumentTemptById(layout);
            model.Name = "L2";
            bll.UpdateCusDocumentTempt(model);
            Assert.Contains(bll.GetCusDocumentTemptByType(3), e => e.Name == "L2");

            int id, other;
            var tempt = new PersonalIncomeTaxTemptModel { CustomerID = 9101, Name = "B", Taxcode = "0109101", TemptCode = "03/TNCN", Symbol = "CT/25E", CusDocumentTemptId = layout };
            bll.SavePersonalIncomeTaxTempt(tempt, out id);
            // SavePersonalIncomeTaxTempt signals failure by returning a non-empty message, not by
            // throwing: a second template with the same tax code and symbol is refused this way.
            Assert.NotEqual("", bll.SavePersonalIncomeTaxTempt(new PersonalIncomeTaxTemptModel { Taxcode = "0109101", Symbol = "CT/25E" }, out other));
            // A template counts as used only once approved: none before ApproveChangeSampleInfo,
            // one after. Once the approved template refers to the layout, deleting the layout
            // throws.
            Assert.Empty(bll.GetListUsedPITTempt(9101));
            bll.ApproveChangeSampleInfo(new PersonalIncomeTaxTemptModel { Id = id });
            Assert.Single(bll.GetListUsedPITTempt(9101));
            Assert.Throws<BusinessException>(() => bll.DeleteCusDocumentTempt(layout));

            // The change request is kept as a history row; GetSampleByHistoryId returns the
            // requested name "B2" through the id of that row.
            var change = bll.ChangeInfoInvoiceSample(new InvoiceSampleHistoryModel { Invoice_Sample_Id = id, Name = "B2" }, 9101, 1);
            Assert.Equal("B2", bll.GetSampleByHistoryId(9101, change.Id).Name);
            Assert.Single(bll.GetListSampleDocuments(9101, 0, id).ToList());
            Assert.Equal(id, bll.GetListSampleHistories(9101).Single().Id);

            // The symbol is given in lower case with status 2, and GetSamples returns it
            // upper-cased: "ct/26e" is stored as "CT/26E".
            tempt.Symbol = "ct/26e";
            tempt.Status = 2;
            bll.UpdateDocumentTempt(tempt, 9101, 1);
            Assert.Equal("CT/26E", bll.GetSamples(9101, id).Single().Symbol);
            // A further template is saved and then deleted, so GetSamples is left with just the
            // first one.
            bll.SavePersonalIncomeTaxTempt(new PersonalIncomeTaxTemptModel { CustomerID = 9101, Taxcode = "0109101", Symbol = "CT/27E" }, out other);
            bll.DeleteSampleInfo(other, 9101);
            Assert.Single(bll.GetSamples(9101));
        }

        [Fact]
        public void NoticeIssuedLifecycle()
        {
            // Numbers 1..50 are already noticed and approved for template tempt, so the two ranges
            // below, 5..10 and 40..60, both fall on used numbers and get -1.
            var notice = Notice(9102, "CT/25T");
            var bll = new PersonIncomeTaxNoticeIssuedBLL();
            int tempt = notice.PersonalIncomeTaxTemptId;
            // A range inside the numbers already noticed is refused.
            Assert.Equal(-1, bll.InsertPersonIncomeTaxNoticeIssued(new PersonIncomeTaxNoticeIssuedModel { CustomerId = 9102, PersonalIncomeTaxTemptId = tempt, FromNumber = 5, ToNumber = 10 }));
            // So is a range that only partly overlaps them.
            Assert.Equal(-1, bll.InsertPersonIncomeTaxNoticeIssued(new PersonIncomeTaxNoticeIssuedModel { CustomerId = 9102, PersonalIncomeTaxTemptId = tempt, FromNumber = 40, ToNumber = 60 }));
            // A range of 51..100 starts right after 50, so it is accepted. Widening it to 110
            // through the update returns the same id.
            var next = new PersonIncomeTaxNoticeIssuedModel { CustomerId = 9102, PersonalIncomeTaxTemptId = tempt, Symbol = "CT/25T", Number = 50, FromNumber = 51, ToNumber = 100, Status = 1, NoticeissuedDate = DateTime.Today };
            int nextId = bll.InsertPersonIncomeTaxNoticeIssued(next);
            next.ToNumber = 110;
            Assert.Equal(nextId, bll.UpdatePersonIncomeTaxNoticeIssued(next));

            // ApproveNotice needs an existing user id, so an admin is added first. Approving the
            // same notice twice throws, and afterwards the customer has two notices in use: the
            // helper's and this one.
            var admin = new UserModel { UserName = "pit-admin", FullName = "Admin", Email = "a@b.vn", UserType = 1 };
            new UserBLL(cs).AddUser(admin, 0);
            Assert.Equal(nextId, bll.ApproveNotice(nextId, admin.Id));
            Assert.Throws<BusinessException>(() => bll.ApproveNotice(nextId, admin.Id));
            Assert.Equal(2, bll.GetAllNoticeUsingByCustomerId(9102).Count);

            // The third notice covers 111..120 with status 1. DisApproveNotice trims its reason,
            // so " sai " is stored as "sai".
            int third = bll.InsertPersonIncomeTaxNoticeIssued(new PersonIncomeTaxNoticeIssuedModel { CustomerId = 9102, PersonalIncomeTaxTemptId = tempt, Symbol = "CT/25T", FromNumber = 111, ToNumber = 120, Status = 1 });
            bll.DisApproveNotice(third, 4, 9102, " sai ");
            Assert.Equal("sai", bll.GetNotices(9102, third).Single().CancelReasons);
            // The status, the range (widened to 130 and then 140) and the current number are all
            // changed in place; CurrentNumber reads back as 115.
            bll.UpdateStatusNotice(third, 1, 6);
            bll.UpdateAddNoticeissued(new PersonIncomeTaxNoticeIssuedModel { Number = 20, FromNumber = 111, ToNumber = 130 }, 9102, third);
            bll.ExtendNoticeissued(new PersonIncomeTaxNoticeIssuedModel { Id = third, Number = 30, FromNumber = 111, ToNumber = 140 }, 9102, "CT/25T");
            bll.UpdateQuantity(third, currNumber: 115);
            Assert.Equal(115, bll.GetNotices(9102, third).Single().CurrentNumber);
            bll.UpdateNumberNotice(nextId, 1, 70);
            // After deleting the third notice, GetNotices lists 2 while GetAllByCustomerId still
            // counts 3, so the two queries differ on deleted notices.
            Assert.Equal(third, bll.DeletePersonIncomeTaxNoticeIssued(third));
            Assert.Equal(2, bll.GetNotices(9102).Count());
            Assert.Equal(3, bll.GetAllByCustomerId(9102).Count);
            int total;
            // The page holds one row, yet total reports both notices in use; the result is
            // enumerated with ToList before total is read.
            bll.GetUsingPITNoticesWithPaging(out total, 0, 1, 9102).ToList();
            Assert.Equal(2, total);
            // The latest notice for the template is nextId, since the third one has been deleted.
            Assert.Equal(nextId, bll.GetLastestNotice(tempt, 9102).Id);
        }

        [Fact]
        public void DocumentWriteNumberSignAndLookup()
        {
            var notice = Notice(9103, "CT/25E");
            var bll = new PersonalIncomeTaxBLL(cs);
            // Inserting the document also files its income recipient as an employee, found by
            // recipient tax code plus company tax code.
            long id = Document(bll, notice);
            // The income recipient went into the directory.
            var employees = new EmployeeBLL(cs);
            var employee = employees.GetEmployeeByTaxCode("8000000001", "0109103");
            employee.NNTDChi = "Hue";
            employee.NNTTen = "Nguyen C";
            employees.UpdateEmployee(employee);
            Assert.Equal("Hue", employees.GetEmployeeByCustomerId("0109103").Single().NNTDChi);
            Assert.Equal("Nguyen C", employees.GetEmployeeByCustomerId("0109103").Single().NNTTen);
            employee.NNTDCTDTu = "b@x.vn";
            employees.UpdateEmployee(employee);
            // Saving a freshly read copy with no changes must keep the e-mail written just before.
            employees.UpdateEmployee(employees.GetEmployeeByTaxCode("8000000001", "0109103"));
            Assert.Equal("b@x.vn", employees.GetEmployeeByCustomerId("0109103").Single().NNTDCTDTu);
            // A new address given on a later document reaches the employee.
            long other;
            // Only NNTDChi is new on this second document, and it overwrites the employee's
            // address set at 157.
            bll.InsertPersonalIncomeTax(new PersonalIncomeTaxModel { CustomerId = 9103, NoticeissuedId = notice.Id, Status = 1, TCMST = "0109103", NNTTen = "Nguyen B", NNTMST = "8000000001", NNTDChi = "Hoi An" }, 1, out other);
            Assert.Equal("Hoi An", employees.GetEmployeeByCustomerId("0109103").Single().NNTDChi);

            var doc = bll.GetPersonalIncomeTax(id, 9103);
            doc.NNTDChi = "Da Nang";
            bll.UpdatePersonalIncomeTax(doc, 1);
            Assert.Equal("Da Nang", bll.GetPersonalIncomeTaxById(id).NNTDChi);

            // The notice starts at 1 and this is the customer's first numbered document, so SCTu
            // becomes 1. The XML prints the 1234.5 tax without trailing zeros.
            bll.UpdateVoucherNumber(id, 9103, 1);
            doc = bll.GetPersonalIncomeTax(id, 9103);
            var xml = XElement.Parse(bll.GenerateXml(doc, 9103));
            Assert.Equal("1", xml.Descendants("SCTu").Single().Value);
            Assert.Equal("8000000001", xml.Descendants("NNT").Single().Element("MST").Value);
            Assert.Equal("1234.5", xml.Descendants("SThue").Single().Value);

            int done;
            doc.Status = 2;
            doc.DateOfSign = DateTime.Now;
            doc.SignXmlFile = "<CTu/>";
            // Signed with the number UpdateVoucherNumber gave it: no duplicate of itself.
            bll.EmployerSignedMultiPersonalIncomeTax(new List<PersonalIncomeTaxModel> { doc }, 9103, out done);
            Assert.Equal(1, done);
            Assert.Equal(0, bll.CountVoucherBySymbol("CT/25E", 9103, "03/TNCN"));

            // The code is six digits, two letters or digits, "CTCN", six digits, then two more.
            // Substring(8, 10) spans "CTCN" and the six digits after it, which must differ between
            // two calls.
            string code = bll.GetDocumentCode();
            Assert.Matches("^[0-9]{6}[A-Z0-9]{2}CTCN[0-9]{6}[A-Z0-9]{2}$", code);
            Assert.NotEqual(code.Substring(8, 10), bll.GetDocumentCode().Substring(8, 10));
            bll.UpdateDocumentCode(id, 9103, 1, code);
            Assert.Equal(id, bll.GetPersonIncomeTaxByDocumentCode(code).Id);
            Assert.Equal(id, bll.GetPersonIncomeTaxByDocNumber("03/TNCN", "CT/25E", "1", "0109103").Id);
            // The mail address is trimmed on save; the tax-response status 2 is written by a
            // separate call, and both are read back through the id-list lookup.
            bll.UpdateSentEmail(id, 9103, 1, " b@mail.vn ");
            bll.UpdateTaxResponseStatus(new PersonalIncomeTaxModel { Id = id, CustomerId = 9103, StatusHD = 2 });
            doc = bll.GetListPersonIncomeTaxByIds(9103, new List<long> { id }).Single();
            Assert.Equal("b@mail.vn", doc.Email);
            Assert.Equal(2, doc.StatusHD);
            // Only new documents may be deleted.
            Assert.Throws<BusinessException>(() => bll.DeletePersonalIncomeTax(id, 9103));

            // Reverting clears the document code set at 195.
            bll.RevertPersonalIncomeTax(id);
            Assert.Null(bll.GetPersonalIncomeTax(id, 9103).DocumentCode);
            // The copy gets a new id and can be deleted at 211 while the original cannot, so it
            // does not carry the original's signed status.
            long copy = bll.CopyPITDocument(id, 1);
            Assert.Equal("Nguyen B", bll.GetPersonalIncomeTax(copy, 9103).NNTTen);
            Assert.Equal(notice.Id, bll.CopyPersonalIncomeTax(id, 1, 9103).NoticeissuedId);
            bll.DeletePersonalIncomeTax(copy, 9103);
            Assert.Null(bll.GetPersonalIncomeTax(copy, 9103));
        }

        [Fact]
        public void AdjustReplaceCancelAndExplain()
        {
            int cid = Customer("0109104");
            var notice = Notice(cid, "CT/25C");
            var bll = new PersonalIncomeTaxBLL(cs);
            long original = Document(bll, notice);
            var doc = Sign(bll, original, cid);
            // A signed document passes validation; a model whose symbol "XX/25" differs from its
            // notice's throws.
            bll.ValidatePITDocument(doc, cid);
            Assert.Throws<BusinessException>(() => bll.ValidatePITDocument(new PersonalIncomeTaxModel { MSCTu = "03/TNCN", KHCTu = "XX/25", NoticeissuedId = notice.Id }, cid));

            // The adjusting document must itself be numbered and signed before its link is
            // approved. Approval moves the original to status 3, and removing the link clears the
            // original's IsAdjusted.
            long adjusting = bll.AddAdjustedPersonalIncomeTax(doc, 1, original, 1, new AdjustedDocumentModel());
            Sign(bll, adjusting, cid);
            var link = bll.GetAdjustedPersonalIncomeTax(0, adjusting, cid);
            bll.ApproveAdjustedPersonalIncomeTax(link, 1);
            Assert.Equal(3, bll.GetPersonalIncomeTax(original, cid).Status);
            bll.UpdateAdjustedPersonalIncomeTax(link, 1, 2, "c@mail.vn");
            bll.UpdateStatusAdjustedPITDocument(link, 2);
            bll.RemoveAdjustedLink(link.Id, adjusting, cid);
            Assert.Null(bll.GetPersonalIncomeTax(original, cid).IsAdjusted);

            // The same steps for a replacement set the original to status 9, and removing the
            // replacement link brings it back to 2.
            long replacing = bll.AddChangedPersonalIncomeTax(bll.GetPersonalIncomeTax(original, cid), 1, original, 1, new ReplacedDocumentModel());
            Sign(bll, replacing, cid);
            var rlink = bll.GetReplacedPersonalIncomeTax(0, replacing, cid);
            bll.ApproveReplacedPersonalIncomeTax(rlink, 1);
            Assert.Equal(9, bll.GetPersonalIncomeTax(original, cid).Status);
            bll.UpdateReplacedPersonalIncomeTax(rlink, 1, 2);
            bll.UpdateStatusReplacedPITDocument(rlink, 2);
            bll.RemoveReplacedLink(rlink.Id, replacing, cid);
            Assert.Equal(2, bll.GetPersonalIncomeTax(original, cid).Status);

            // With isNewPersonalIncomeTax true, the content is stored as the original's
            // explanation text.
            bll.UpdateNewOrExplanationStatus(original, cid, 1, content: "gt", isNewPersonalIncomeTax: true);
            Assert.Equal("gt", bll.GetPersonalIncomeTax(original, cid).ContentPITExplanation);
            // Only signed documents may be cancelled.
            Assert.Throws<BusinessException>(() => bll.CancelPersonalIncomeTax(bll.CopyPITDocument(original, 1), cid, "x"));
            // Cancelling with "huy" and then calling UpdateCancelledPIT leaves status 5 with
            // reason "ld", the value from the later call.
            bll.CancelPersonalIncomeTax(original, cid, "huy");
            bll.UpdateCancelledPIT(original, cid, "", "ld", "http://127.0.0.1/bb.pdf", 1);
            doc = bll.GetPersonalIncomeTax(original, cid);
            Assert.Equal(5, doc.Status);
            Assert.Equal("ld", doc.CancelledReason);
            // Deleting the cancellation with a model of status 2 clears CancelledDate again.
            bll.DeleteCancelledPIT(original, cid, 1, new PersonalIncomeTaxModel { Status = 2 });
            Assert.Null(bll.GetPersonalIncomeTax(original, cid).CancelledDate);
        }

        [Fact]
        public void ImportDraftsFormNumbersAndAdminFix()
        {
            // The form number is written directly and then must appear in the BLL's list and
            // lookup.
            var form = Add(new PersonalIncomeTaxFormNo { Name = "CTKT", Code = "03/TNCN" });
            var forms = new PersonalIncomeTaxFormNoBLL();
            Assert.Contains(forms.GetListIncomeTaxFormNo(), e => e.Id == form.Id);
            Assert.Equal("03/TNCN", forms.GetFormNoById(form.Id).Code);

            int cid = Customer("0109106");
            var notice = Notice(cid, "CT/25I");
            var bll = new PersonalIncomeTaxBLL(cs);
            string failed;
            var rows = new List<PITImportModel> { new PITImportModel { STT = 1, NguoiNopThue_Ten = "Tran C", MST = "8000000003", Tu_thang = 1, Den_thang = 6, Nam = 2025, ThueTNCN_dakhautru = 500m } };
            // The single row is imported and the call returns "1". The month span 1..6 is stored
            // as its two ends, "1,6", not as the list of months Document writes.
            Assert.Equal("1", bll.ImportListPITDraftModel(rows, notice.Id, notice.PersonalIncomeTaxTemptId, "03/TNCN", "CT/25I", cid, 1, out failed));
            Assert.Equal("1,6", bll.GetAllByCustomerId(cid).Single().Thangs);
            bll.AddHistoryUploadDraftInvoice(new UploadHistoryDocumentModel { CustomerId = cid, TemptCode = "03/TNCN", Symbol = "CT/25I", FileName = "ds.xlsx", Status = 1 });
            Assert.Equal("ds.xlsx", bll.GetUploadDocumentHistory(cid).Single().FileName);

            // The first SolveSample call succeeds and the identical second call throws.
            bll.SolveSample("0109106", "03/TNCN", "CT/25I", 1, 2, 1);
            Assert.Throws<BusinessException>(() => bll.SolveSample("0109106", "03/TNCN", "CT/25I", 1, 2, 1));
        }

        [Fact]
        public void MessagesAndContracts()
        {
            var messages = new PersonIncomeTaxMessageBLL(cs);
            // UpdateTaxIdForPersonIncomeTax swaps the stored XML for "<TDiep>2</TDiep>". With
            // status 3, the row holding that XML stays and gets StatusHD 3, while the error text
            // goes with "<TDiep>3</TDiep>" onto a separate row; both queries below find exactly
            // one match.
            long id = messages.InsertMessage(new PersonIncomeTaxMsgModel { StatusHD = 1, XML = "<TDiep>1</TDiep>" });
            messages.UpdateTaxIdForPersonIncomeTax(id, "MCCQT", "<TDiep>2</TDiep>");
            messages.UpdateStatusAndMoTaLoi((int)id, "loi", 3, "<TDiep>3</TDiep>");
            using (var db = new EinvoinceEntities(cs))
            {
                Assert.Equal("loi", db.PersonalIncomeTaxMessage.Single(e => e.XML == "<TDiep>3</TDiep>").MTLoi);
                Assert.Equal(3, db.PersonalIncomeTaxMessage.Single(e => e.XML == "<TDiep>2</TDiep>").StatusHD);
            }
            // A status other than 3 replaces the record too, instead of adding a second row.
            long other = messages.InsertMessage(new PersonIncomeTaxMsgModel { StatusHD = 1, XML = "<TDiep>4</TDiep>" });
            messages.UpdateStatusAndMoTaLoi((int)other, "", 2, "<TDiep>5</TDiep>");
            using (var db = new EinvoinceEntities(cs))
            {
                Assert.False(db.PersonalIncomeTaxMessage.Any(e => e.XML == "<TDiep>4</TDiep>"));
                Assert.Equal(2, db.PersonalIncomeTaxMessage.Single(e => e.XML == "<TDiep>5</TDiep>").StatusHD);
            }

            // Inserting the contract fills contract.Id, which the customer lookup must return.
            var contracts = new ContractIncomeTaxBLL();
            var contract = new ContractIncomeTaxModel { CustomerId = 9107, EContractId = 7, ContractId = 8 };
            contracts.InsertPersonalIncomeContract(contract);
            Assert.Equal(contract.Id, contracts.GetAllEcontractByCustomerId(9107).Single().Id);
        }

        [Fact]
        public void RegistrationDeclaration()
        {
            int cid = Customer("0109105");
            // The certificate goes in directly with status 1 and an expiry a year away, under the
            // serial "1BEE" that the declaration's Certs also use.
            Add(new tblSignCer { CustomerId = cid, SerialNumber = "1BEE", Certificate = Pem, Status = 1, ExpireDate = DateTime.Now.AddYears(1) });
            var bll = new DeclarationPersonalIncomeTaxBLL(cs);
            Assert.Single(bll.GetListCertificate(cid));
            var model = new DeclarationPersonalIncomeTaxModel { CustomerId = cid, MSo = "01/DK", Ten = "TK", HThuc = 1, TNNT = "Cty", MST = "0109105", NLap = DateTime.Today, CCu = "TT78", CDVCong = 1 };
            model.Certs = new List<CertificateModel> { new CertificateModel { SerialNumber = "1BEE", Certificate = Pem, IssuedType = 1 } };
            // The insert returns the id but the model is not updated, so Id is set by hand before
            // UpdateDeclaration.
            int id = bll.InsertDeclaration(model, 1);
            model.Id = id;
            model.DDanh = "HN";
            bll.UpdateDeclaration(model, 1);
            var stored = bll.GetDeclarationPersonIncomeTaxById(id, cid);
            Assert.Equal("HN", stored.DDanh);
            Assert.Equal("1BEE", stored.Certs.Single().SerialNumber);
            int total;
            Assert.Single(bll.GetDeclarationWithPaging(out total, customerId: cid).ToList());

            // The generated XML carries the certificate serial and the fields: CCu, DDanh and
            // CDVCong joined read "TT78 HN 1".
            var xml = XElement.Parse(bll.GenerateDeclarationXML(id, cid));
            Assert.Equal("1BEE", xml.Descendants("Seri").Single().Value);
            Assert.Equal("TT78 HN 1", xml.Descendants("CCu").Single().Value + " " + xml.Descendants("DDanh").Single().Value + " " + xml.Descendants("CDVCong").Single().Value);
            // Storing the signed XML sets status 2, and a signed declaration can no longer be
            // deleted.
            bll.UpdateDeclaration(id, xml.ToString());
            Assert.Equal(2, bll.GetDeclarationPersonIncomeTaxById(id, cid).Status);
            Assert.Throws<BusinessException>(() => bll.DeleteDeclaration(id, cid));
            // A signed or missing declaration has no XML to make: refused, not a null reference.
            Assert.Throws<BusinessException>(() => bll.GenerateDeclarationXML(id, cid));
            Assert.Throws<BusinessException>(() => bll.GenerateDeclarationXML(id + 100, cid));
            // The tax authority accepts it (103, case 1).
            Assert.Equal("non-error", bll.UpdateDeclarationStatus(103, id.ToString(), "1"));
            Assert.Equal(4, bll.GetDeclarationPersonIncomeTaxById(id, cid).Status);
            Assert.Single(bll.GetDeclarationsByDate("", "", "0109105", "4"));

            // Resetting Id to 0 makes the same model insert a second declaration, which is
            // unsigned and so can be deleted.
            model.Id = 0;
            int second = bll.InsertDeclaration(model, 1);
            bll.DeleteDeclaration(second, cid);
            Assert.Null(bll.GetDeclarationPersonIncomeTaxById(second, cid));

            // Signed (status 2), then not received by the tax authority (102, case 2): status 3.
            model.MST = "0109106";
            // The new tax code gives this declaration a different MST from the accepted one, and
            // its XML is generated and stored in one step to reach status 2.
            int third = bll.InsertDeclaration(model, 1);
            bll.UpdateDeclaration(third, bll.GenerateDeclarationXML(third, cid));
            Assert.Equal(2, bll.GetDeclarationPersonIncomeTaxById(third, cid).Status);
            Assert.Equal("non-error", bll.UpdateDeclarationStatus(102, third.ToString(), "2", "loi"));
            Assert.Equal(3, bll.GetDeclarationPersonIncomeTaxById(third, cid).Status);
        }

        [Fact]
        public void ErrorNoticeForDocumentsAndMail()
        {
            int cid = Customer("0109108");
            var notice = Notice(cid, "CT/25S");
            var pit = new PersonalIncomeTaxBLL(cs);
            long docId = Document(pit, notice);
            var doc = Sign(pit, docId, cid);
            var bll = new DeclarationPIT11BLL(cs);
            // One detail line refers to the signed document, with Type 4 and the SCTu and NLap
            // that Sign read back.
            var model = new DeclarationPIT11Model { CustomerID = cid, TNNT = "Cty", MST = "0109108", Loai = 1, NTBao = DateTime.Today, DDanh = "HN" };
            model.Details.Add(new DeclarationPIT11DetailModel { PersonalIncomeTaxID = docId, MSCTu = "03/TNCN", KHCTu = "CT/25S", SCTu = doc.SCTu, NLap = doc.NLap, Type = 4, Note = "ten" });
            int id = bll.InsertDeclarationPIT11(model);
            var stored = bll.GetDeclarationPIT11ModelById(id, cid);
            // The note is changed through the detail's ID and also on the loaded model, so that
            // UpdateDeclarationPIT11 writes "dia chi" again rather than the old "ten".
            bll.UpdateNoteDeclarationPIT11SS04((int)stored.Details.Single().ID, "dia chi", cid);
            stored.Details.Single().Note = "dia chi";
            bll.UpdateDeclarationPIT11(stored);

            // The generated XML gives TCTBao "3" for this declaration and carries the note as LDo.
            var xml = XElement.Parse(bll.GenerateDeclarationPIT11ToXML(stored));
            Assert.Equal("3", xml.Descendants("TCTBao").Single().Value);
            Assert.Equal("dia chi", xml.Descendants("LDo").Single().Value);
            // After the status update, the documents listed are flagged IsSS, and the declaration
            // can no longer be deleted.
            bll.UpdatePIT11DeclarationStatus(id, 1, 1, xml.ToString());
            bll.UpdatePersonalIncomeTaxWhenSignDeclarationPIT11(cid, new long?[] { docId });
            Assert.True(pit.GetPersonalIncomeTax(docId, cid).IsSS);
            Assert.Throws<BusinessException>(() => bll.DeleteDeclarationPIT11(id, cid));

            using (var receiver = new SmtpReceiver())
            {
                using (var db = new EinvoinceEntities(cs))
                {
                    // Config rows are keyed by Id across the whole database, so
                    // InvoiceNumberLength is added only when no test has added it yet. The mail
                    // settings point at the local receiver's port.
                    if (!db.Config.Any(e => e.Id == "InvoiceNumberLength")) db.Config.Add(new Config { Id = "InvoiceNumberLength", DefaultValue = "7" });
                    db.tblEmailConfig.Add(new tblEmailConfig { CustomerId = cid, Type = "1", ServerMail = "127.0.0.1", Port = receiver.Port, Email = "Cty <a@example.com>", PasswordEmail = "MQ==" });
                    db.SaveChanges();
                }
                // The attachment is written to the temp folder; the mail must name both the
                // recipient and this file.
                string file = Path.Combine(Path.GetTempPath(), "TBSS-PIT-" + id + ".xml");
                File.WriteAllText(file, xml.ToString());
                bll.SendPIT11Declaration(id, cid, "Cty", "b@example.com", title: "TBSS", content: "CT số [InvoiceNumber]", files: new[] { file });
                string mail = receiver.Messages.Single();
                Assert.Contains("b@example.com", mail);
                Assert.Contains("TBSS-PIT-" + id + ".xml", mail);
            }
            // The line swapped for another document's is replaced.
            long docId2 = Document(pit, notice);
            // Clearing Details and adding a line for docId2 must leave exactly that one line after
            // the update.
            stored.Details.Clear();
            stored.Details.Add(new DeclarationPIT11DetailModel { PersonalIncomeTaxID = docId2, MSCTu = "03/TNCN", KHCTu = "CT/25S", Type = 4, Note = "moi" });
            bll.UpdateDeclarationPIT11(stored);
            Assert.Equal(docId2, bll.GetDeclarationPIT11ModelById(id, cid).Details.Single().PersonalIncomeTaxID);
        }
    }
}
