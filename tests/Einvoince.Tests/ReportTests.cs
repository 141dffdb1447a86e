/*
 * Checks ReportBLL's reports against one seeded seller. Seed writes an agency, the seller, a
 * layout and template, a contract, a notice over 1..100 and four invoices with lines and messages.
 * Depending on its flags it also adds an adjustment link and sets invoice StatusHD, and it always
 * adds a delivery-note record and one mail-history row. Each test seeds, sometimes alters a row
 * directly through EinvoinceEntities, then runs reports over Mar..Apr. It asserts counts, invoice
 * numbers, totals and labels derived from that fixed data. xUnit builds a new instance per test,
 * so cs gives each test its own created database; the last test writes into the configured one
 * instead.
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
    /// <summary>ReportBLL: the reports, on one seller with a series of four invoices.</summary>
    public class ReportTests
    {
        /// <summary>
        /// Field initialiser: runs once per test instance.
        /// </summary>
        private readonly string cs = TestDb.Create();
        /// <summary>
        /// The reporting range. Invoices 1..4 are dated Mar plus 1..4 days, so all fall inside it.
        /// </summary>
        private static readonly DateTime Mar = new DateTime(2024, 3, 1), Apr = new DateTime(2024, 4, 1);
        /// <summary>
        /// Form and Serial are stamped on the notice and every invoice, so report filters on them
        /// match all four.
        /// </summary>
        private const string Form = "1", Serial = "C24TAA";

        /// <summary>
        /// Ids handed back by Seed; Inv[0]..Inv[3] are invoices 1..4.
        /// </summary>
        private class Seeded { public int Customer; public long Agency; public long[] Inv; }

        /// <summary>
        /// Invoices 1-4 of one series: 1 issued, 2 cancelled, 3 adjusted by 4; the tax authority
        /// accepted 1, 3, 4. Their own StatusHD is set only with statusHd: reports then read the
        /// message through new InvoiceBLL(""), i.e. in the configured database.
        /// </summary>
        private static Seeded Seed(string cs, string taxcode = "0101234567", bool adjust = true, int sendType = 1, bool statusHd = false)
        {
            // The payment term is inserted only when no terms exist, so reports can show the "TM"
            // code by name (checked at 510).
            var money = new MoneyBLL(cs);
            if (!money.GetTerms().Any())
                money.InsertPaymentTerm(new PaymentTermsModel { PaymentTermCode = "TM", PaymentTermName = "Tiền mặt", Status = 1 });
            var s = new Seeded();
            using (var db = new EinvoinceEntities(cs))
            {
                // SaveChanges between steps gives the generated ids that the next rows point to:
                // agency, then customer and layout, then template, then notice.
                var agency = db.tblAgency.Add(new tblAgency { Name = "Đại lý 1", Status = 1 });
                db.SaveChanges();
                var cus = db.tblCustomer.Add(new tblCustomer { Name = "Cty Bán", Taxcode = taxcode, ProvinceId = "01", IsKeepInvocie = 1, AgencyId = agency.Id, Status = 1 });
                var cusTempt = db.tblCusivoiceTempt.Add(new tblCusivoiceTempt { Name = "VAT", Type = 1, InvoiceType = 1, Status = 1 });
                db.SaveChanges();
                db.tblContract.Add(new tblContract { CustomerId = cus.Id, ContactNumber = "HD1", CreateDate = Mar });
                var tempt = db.tblIvoiceTempt.Add(new tblIvoiceTempt { CustomerID = cus.Id, CusivoiceTemptId = cusTempt.Id, TemptCode = Form, type = "1", Status = 2, Name = "Cty Bán", Taxcode = taxcode });
                db.SaveChanges();
                // CurrentNumber 4 records numbers 1..4 as used, matching the four invoices below.
                var notice = db.tblNoticeissued.Add(new tblNoticeissued { CustomerId = cus.Id, IvoiceTemptId = tempt.Id, Symbol = Serial, FromNumber = 1, ToNumber = 100, Number = 100, CurrentNumber = 4, Status = 2, NoticeissuedDate = new DateTime(2024, 1, 1), SendInvoiceType = sendType });
                db.SaveChanges();
                var invs = new List<tblIvoice>();
                for (int i = 1; i <= 4; i++)
                {
                    // Invoice 2 is the cancelled one: status 5, tax 5 %, a delete reason and no
                    // message. Amounts scale with i, so invoice 3 is 300000 before tax, 30000 tax,
                    // 330000 total. Invoice 4 gets status 3 and IsAdjusted 2 (invoice 3 gets 1)
                    // only when adjust is set. The buyer suffix i % 2 + 1 alternates 002, 001,
                    // 002, 001, giving two buyers.
                    bool sent = i != 2;
                    var inv = db.tblIvoice.Add(new tblIvoice
                    {
                        CustomerID = cus.Id, NoticeissuedId = notice.Id, InvoiceNumber = i, TemptCode = Form, Symbol = Serial,
                        DateofInvoice = Mar.AddDays(i), DateofSign = Mar.AddDays(i), CreateDate = Mar.AddDays(i), MoneyCode = "VND", ExchangeRate = 1,
                        SignXmlFile = "<X509Certificate>MIIB</X509Certificate>", CompanyTaxcode = taxcode + "-00" + (i % 2 + 1), CompanyName = "Người mua " + (i % 2 + 1), PaymentTerm = "TM",
                        InvoiceType = 1, InvoiceTypeType = 1, Tax = i == 2 ? 5 : 10, TotalMoneyNoTax = 100000 * i, MoneyTax = 10000 * i, TotalMoney = 110000 * i,
                        Status = i == 2 ? 5 : i == 4 && adjust ? 3 : 2, ContentInvoiceDelete = i == 2 ? "Sai giá" : null,
                        IsAdjusted = !adjust ? (int?)null : i == 3 ? 1 : i == 4 ? 2 : (int?)null, StatusHD = sent && statusHd ? 3 : (int?)null,
                    });
                    // One line per invoice, quantity i at 100000, using the invoice's tax rate.
                    inv.tblIvoiceDetail.Add(new tblIvoiceDetail { ProductName = "Hàng " + i, Unit = "Cái", Number = i, Price = 100000, TotalMoney = 100000 * i, Tax = inv.Tax, Type = 1 });
                    if (sent)
                        inv.InvoiceMessage = new InvoiceMessage { StatusHD = 3 };
                    invs.Add(inv);
                }
                // Ids exist only after this save, so the link from 4 to 3 and the adjustment row
                // come afterwards.
                db.SaveChanges();
                if (adjust)
                {
                    invs[3].IvoiceAdjustedId = invs[2].Id;
                    db.tblAdjustedInvoice.Add(new tblAdjustedInvoice { CustomerID = cus.Id, InvoiceId = invs[2].Id, NoticeissuedId = notice.Id, InvoiceNumber = 3, AdjustedInvoiceId = invs[3].Id, AdjustedNoticeissuedId = notice.Id, AdjustedInvoiceNumber = 4, AdjustedContent = "Tăng giá", Type = 1, Status = 1 });
                }
                // The delivery-note record and its line reuse invoice 1's id and its first line's
                // id as keys.
                db.tblInvoiceXKKVCBN.Add(new tblInvoiceXKKVCBN { Id = invs[0].Id, PlaceofExport = "Kho A", PlaceofImport = "Kho B" });
                db.tblInvoiceDetailXKKVCBN.Add(new tblInvoiceDetailXKKVCBN { Id = invs[0].tblIvoiceDetail.First().Id, ProductCode = "H1", QuantityExport = 1 });
                // The only mail-history row at seeding, sent two days into the range.
                db.HistorySendEmaill.Add(new HistorySendEmaill { InvoiceId = invs[0].Id, Receiver = "mua@example.vn", InvoiceNumber = 1, DateSend = Mar.AddDays(2), Status = 1 });
                db.SaveChanges();
                s.Customer = cus.Id; s.Agency = agency.Id; s.Inv = invs.Select(e => e.Id).ToArray();
            }
            return s;
        }

        [Fact]
        public void UsagePerSeries()
        {
            var s = Seed(cs);
            var bll = new ReportBLL(cs);
            // Numbers 1..100 were open at the start and 1..4 were used. One was cancelled (number
            // "2"), so 3 count as used, and 5..100 remain.
            var row = bll.PreciousReport(s.Customer, Mar, Apr).Single();
            Assert.Equal(new[] { 1, 100, 1, 4, 1, 5, 100 }, new[] { row.TonDauTuSo, row.TonDauDenSo, row.SuDungXoaHuyTuSo, row.SuDungXoaHuyDenSo, row.XoaTong, row.TonCuoiTuSo, row.TonCuoiDenSo });
            Assert.Equal("2", row.XoaSo);
            Assert.Equal(3, row.SuDungTong);

            int total, c = s.Customer;
            var ids = new List<int?> { c };
            Assert.Equal(Serial, bll.GetPreciousReport(out total, 0, 10, c).Single().Symbol);
            Assert.Equal(1, total);
            bll.GetPreciousReportUserReport(out total, ids).ToList();
            Assert.Equal(1, total);
            // The same figures through the single-customer and user-report variants: lowest 1,
            // highest 4, one cancelled, number 2.
            Assert.Equal(new[] { 1, 4, 1, 2 }, new[] { bll.GetMinInvoiceNumber(c, 0, Mar, Apr, Form, Serial), bll.GetMaxInvoiceNumber(c, 0, Mar, Apr, Form, Serial), bll.CountDeleteInvoice(c, 0, Mar, Apr, Form, Serial), bll.GetDeleteInvoiceNumbers(c, 0, Mar, Apr, Form, Serial).Single() });
            Assert.Equal(new[] { 1, 4, 1, 2 }, new[] { bll.GetMinInvoiceNumberUserReport(ids, null, null, 0, Mar, Apr, Form, Serial), bll.GetMaxInvoiceNumberUserReport(ids, null, null, 0, Mar, Apr, Form, Serial), bll.CountDeleteInvoiceUserReport(ids, null, null, 0, Mar, Apr, Form, Serial), bll.GetDeleteInvoiceNumbersUserReport(ids, null, null, 0, Mar, Apr, Form, Serial).Single() });
        }

        [Fact]
        public void InvoiceListsAndDetails()
        {
            var s = Seed(cs);
            var bll = new ReportBLL(cs);
            // The detail and list reports all include the cancelled invoice, giving 4 rows;
            // invoice 2 shows status 5 and the label "Đã hủy".
            var detail = bll.ReportDetail(s.Customer, Mar, Apr, 0, Form, Serial);
            Assert.Equal(4, detail.Count);
            Assert.Equal("Hàng 1", detail.Single(e => e.SoHoaDon == 1).Products.Single().ProductName);
            var lines = bll.ReportInvoice(s.Customer, Mar, Apr, Form, Serial, 0, "", -1);
            Assert.Equal(4, lines.Count);
            Assert.Equal("Tiền mặt", lines.First().HinhthucThanhtoan);
            Assert.Equal("Đã hủy", lines.Single(e => e.SoHoaDon == 2).TinhTrang);
            Assert.Equal(4, bll.RptInvoice(Form, Serial, -1, Mar, Apr, s.Customer).Count);
            Assert.Equal(4, bll.GetListInvoiceReport(Form, Serial, -1, Mar, Apr, s.Customer).Count);
            var detail2 = bll.GetReportDetail2(Form, Serial, -1, Mar, Apr, s.Customer);
            Assert.Equal(4, detail2.Count);
            Assert.Equal(5, detail2.Single(e => e.InvoiceNumber == 2).Status);
            Assert.Equal(4, bll.GetReportDetail3(Form, Serial, -1, Mar, Apr, s.Customer).Count);
            Assert.Equal("Hàng 1", bll.ReportInvoice4Detail((int)s.Inv[0]).Single().ProductName);
            Assert.Equal(new[] { "Hàng 2" }, bll.GetProductsNameByInvoiceId(s.Inv[1]));
            Assert.Equal(4, bll.GetInvoiceStatusByDate(Mar, Apr, s.Customer, 0).Count);
            Assert.Equal(4, bll.RptHDDT(Mar, Apr, s.Customer).Count);
        }

        [Fact]
        public void VatByRate()
        {
            // Invoices 1, 3 and 4 sum to 100000 + 300000 + 400000 = 800000 before tax and 10000 +
            // 30000 + 40000 = 80000 tax. The month after Apr has no invoices, so the result is
            // null.
            var s = Seed(cs, sendType: 2);
            var bll = new ReportBLL(cs);
            // Cancelled invoice 2 is left out; 1, 3 and 4 are at 10 %.
            var month = bll.ReportInvoiceMonthv2(s.Customer, Mar, Apr);
            Assert.Equal(3, month.Invoice10.Count);
            Assert.Equal(800000m, month.TotalAmount10);
            Assert.Equal(80000m, month.TotalAmountTax10);
            var bthdl = bll.ReportInvoiceMonthv2(s.Customer, Mar, Apr, 0, Form, Serial, true);
            Assert.Equal(800000m, bthdl.TotalAmount);
            Assert.Null(bll.ReportInvoiceMonthv2(s.Customer, Apr, Apr.AddMonths(1)));
            // A sales invoice in USD at rate 2 adds its total in local currency.
            using (var db = new EinvoinceEntities(cs))
            {
                // Turning invoice 1 into a USD sales invoice at rate 2 makes it add 110000 × 2 =
                // 220000. Together with 300000 + 400000 that gives 920000, read through a new
                // ReportBLL.
                var usd = db.tblIvoice.Find(s.Inv[0]);
                usd.MoneyCode = "USD"; usd.ExchangeRate = 2; usd.InvoiceType = 2;
                db.SaveChanges();
            }
            Assert.Equal(920000m, new ReportBLL(cs).ReportInvoiceMonthv2(s.Customer, Mar, Apr).TotalAmount10);
        }

        [Fact]
        public void AdjustedCancelledAndProcessed()
        {
            var s = Seed(cs);
            var bll = new ReportBLL(cs);
            // Both invoices 3 and 4 appear as adjustment rows; no replacements exist, and the only
            // deletion is invoice 2 with its reason.
            Assert.Equal(2, bll.ReportAdjustedInvoice(Mar, Apr, s.Customer).Count);
            // Adjusting invoice 4 is labelled even when its original 3 is outside the range.
            Assert.Equal("Điều chỉnh tăng", bll.ReportAdjustedInvoice(Mar.AddDays(4), Apr, s.Customer).Single().TinhTrang);
            Assert.Empty(bll.ReportReplacedInvoice(Mar, Apr, s.Customer));
            Assert.Equal("Sai giá", bll.ReportDeletedInvoice(Mar, Apr, s.Customer).Single().ContentInvoiceDelete);
            var cancelled = bll.GetListCancelInvoices(s.Customer, Mar, Apr);
            Assert.Equal(2, cancelled.Single().InvoiceNumber);
            int total;
            Assert.Equal(2, bll.ReportCancelInvoiceWithPaging(out total, 0, 10, s.Customer).Single().InvoiceNumber);
            bll.UserReportReportCancelInvoice(out total, new List<int?> { s.Customer }).ToList();
            Assert.Equal(1, total);
            // The single processed pair is invoice 3 handled by invoice 4, reported with status 3.
            var processed = bll.GetListProcessInvoices(s.Customer).Single();
            Assert.Equal(new[] { 3, 4, 3 }, new[] { processed.InvoiceNumber, processed.ProcessedInvoiceNumber, processed.InvoiceStatus });
        }

        [Fact]
        public void SoldOutStatisticsAndCounts()
        {
            var s = Seed(cs);
            var bll = new ReportBLL(cs);
            // The sold-out report lists each invoice's product names as a string; invoice 3 has
            // "Hàng 3".
            var sold = bll.GetReportSoldOut(s.Customer, 0, Form, Serial, Mar, Apr);
            Assert.Equal("Hàng 3", sold.Single(e => e.InvoiceNumber == 3).stringProduct);
            // All invoices fall in one month: 2 issued (1 and 3), 1 adjusting (4), 1 cancelled
            // (2). The count reports total all 4, both overall and for the seeded agency.
            var month = bll.ThongKe(s.Customer).Single();
            Assert.Equal("2024-3", month.Thang);
            Assert.Equal(new[] { 2, 1, 1 }, new[] { month.DaPhatHanh, month.DieuChinh, month.DaXoa });
            Assert.Equal(4, bll.GetCountInvoiceReport(Mar, Apr).Single().countInvoice);
            Assert.Equal(4, bll.GetcountIvoiceReportByAgency(Mar, Apr, s.Agency).Single().countInvoice);
        }

        [Fact]
        public void RevenueByBuyerAndDeliveryNotes()
        {
            var s = Seed(cs);
            var bll = new ReportBLL(cs);
            // Cancelled invoice 2 is left out. Invoices 1 and 3 share one buyer and invoice 4 has
            // the other, giving 2 groups and 3 rows.
            var revenue = bll.ReportRevenueInvoice(s.Customer);
            Assert.Equal(2, revenue.Count);
            Assert.Equal(3, revenue.Sum(e => e.ReportRevenue.Count));
            int total;
            bll.GetReportRevenueModel(out total, s.Customer, 0, Mar, Apr, Form, Serial).ToList();
            Assert.Equal(3, total);
            bll.UserReportReportRevenueModel(out total, new List<int?> { s.Customer }, temptCode: Form, symbol: Serial).ToList();
            Assert.Equal(3, total);
            // Without a template code or symbol the revenue is not narrowed by them.
            bll.GetReportRevenueModel(out total, s.Customer, 0, Mar, Apr).ToList();
            Assert.Equal(3, total);
            bll.UserReportReportRevenueModel(out total, new List<int?> { s.Customer }).ToList();
            Assert.Equal(3, total);
            // The delivery note joins invoice 1's export and import places with its line's product
            // code.
            var note = bll.ReportXKKVCNB(s.Customer).Single();
            Assert.Equal(new[] { "Kho A", "Kho B", "H1" }, new[] { note.PlaceofExport, note.PlaceofImport, note.ProductCode });
        }

        [Fact]
        public void TaxAuthorityExtracts()
        {
            // Without adjust, invoice 4 keeps status 2 like invoice 3.
            var s = Seed(cs, adjust: false);
            var bll = new ReportBLL(cs);
            // A seller who keeps invoices has its unsigned invoice 1 cancelled with a fresh code;
            // cancelled 2 stays cancelled, signed 3 and 4 stay valid.
            using (var db = new EinvoinceEntities(cs))
            {
                db.tblIvoice.Find(s.Inv[0]).Status = 1;
                db.SaveChanges();
            }
            var master = bll.ReportTaxMaster(Mar, Apr, "0101234567", "01");
            Assert.Equal(new[] { 1, 1, 0, 0 }, master.OrderBy(e => e.InvoiceNumber).Select(e => e.Status));
            Assert.False(string.IsNullOrEmpty(master.Single(e => e.InvoiceNumber == 1).InvoiceCode));
            Assert.Equal(4, bll.ReportTaxDetail(master).Count);
            Assert.Single(bll.ReportInternal(Mar, Apr, "01"));
            // A range spanning four months throws, and so does an area code other than the
            // customer's "01".
            Assert.Throws<BusinessException>(() => bll.ReportTaxMaster(Mar, Mar.AddMonths(4), "0101234567", "01"));
            Assert.Throws<BusinessException>(() => bll.ReportTaxMaster(Mar, Apr, "0101234567", "79"));
            Assert.Equal(new[] { "0101234567" }, bll.GetListTaxCodeForTaxReport(Mar, Apr, "01", true));
            // An invoice without a buyer tax code is dropped, not a NullReferenceException.
            using (var db = new EinvoinceEntities(cs))
            {
                db.tblIvoice.Find(s.Inv[0]).CompanyTaxcode = null;
                db.SaveChanges();
            }
            Assert.Equal(3, bll.ReportTaxMaster(Mar, Apr, "0101234567", "01").Count);
            // The area is the customer's ProvinceId, whatever its tax code begins with.
            using (var db = new EinvoinceEntities(cs))
            {
                db.tblCustomer.Find(s.Customer).Taxcode = "0501234567";
                db.SaveChanges();
            }
            Assert.Equal(new[] { "0501234567" }, bll.GetListTaxCodeForTaxReport(Mar, Apr, "01", true));
            Assert.Equal(3, bll.ReportTaxMaster(Mar, Apr, "0501234567", "01").Count);
        }

        [Fact]
        public void EvviVoPayload()
        {
            // Tax code "2601234567" and invoice 1 at status 0 feed the EvviVo request. All four
            // invoices are sent, and the adjusting one names invoice 3 and the reason "Tăng giá".
            var s = Seed(cs, "2601234567");
            using (var db = new EinvoinceEntities(cs))
            {
                db.tblIvoice.Find(s.Inv[0]).Status = 0;
                db.SaveChanges();
            }
            var request = new ReportBLL(cs).GetEvviVoTaxReport(Mar, Apr);
            Assert.Equal(4, request.HDon.Count);
            var adjusting = request.HDon.Single(e => e.MHDon == s.Inv[3]);
            Assert.Equal(s.Inv[2], adjusting.MHDSXLy);
            Assert.Equal("Tăng giá", adjusting.LDXLy);
            Assert.Single(request.HDon.Single(e => e.MHDon == s.Inv[0]).HHDVu);
            // A line's ThTien is its amount before tax, as the invoice's TgTHang is.
            Assert.Equal("100000.0000", request.HDon.Single(e => e.MHDon == s.Inv[0]).HHDVu.Single().ThTien);
            using (var db = new EinvoinceEntities(cs))
                Assert.False(string.IsNullOrEmpty(db.tblIvoice.Find(s.Inv[0]).IvoiceCode));
        }

        [Fact]
        public void MailHistorySummaryTableAndPit()
        {
            var s = Seed(cs);
            using (var db = new EinvoinceEntities(cs))
            {
                // A summary table with one product, plus two withholding documents: one signed and
                // one at status 5.
                var d = db.Declaration400.Add(new Declaration400 { CustomerID = s.Customer, SBTHDLieu = 1, NLap = Mar.AddDays(5), Status = 2, KDLieu = "03/2024", LKDLieu = "T" });
                db.SaveChanges();
                db.Declaration400Product.Add(new Declaration400Product { Declaration400Id = d.ID, ProductName = "Xăng", Number = 2 });
                db.PersonalIncomeTax.Add(new PersonalIncomeTax { CustomerId = s.Customer, Status = 2, KHCTu = "CT/24E", SCTu = 1, NLap = Mar.AddDays(3) });
                db.PersonalIncomeTax.Add(new PersonalIncomeTax { CustomerId = s.Customer, Status = 5, KHCTu = "CT/24E", SCTu = 2, NLap = Mar.AddDays(3) });
                db.SaveChanges();
            }
            var bll = new ReportBLL(cs);
            // The single mail row from Seed is found by customer, serial, form and range, then by
            // its id, and is counted once by both paging variants.
            var mail = bll.GetReportSendMail(s.Customer, 0, Serial, Form, 0, Mar, Apr).Single();
            Assert.Equal("mua@example.vn", mail.To);
            Assert.Equal(1, bll.GetReportSendMailById(s.Customer, mail.Id).InvoiceNumber);
            int total;
            bll.GetReportSendMailWithPaging(out total, 0, 10, s.Customer).ToList();
            Assert.Equal(1, total);
            bll.UserReportGetReportSendMail(out total, new List<int?> { s.Customer }).ToList();
            Assert.Equal(1, total);
            // A later send of the same invoice, outside the range, is not listed.
            using (var db = new EinvoinceEntities(cs))
            {
                db.HistorySendEmaill.Add(new HistorySendEmaill { InvoiceId = s.Inv[0], Receiver = "lai@example.vn", InvoiceNumber = 1, DateSend = Apr.AddDays(3), Status = 1 });
                db.SaveChanges();
            }
            Assert.Equal(mail.Id, bll.GetReportSendMail(s.Customer, 0, Serial, Form, 0, Mar, Apr).Single().Id);
            // The summary-table row shows its product and status label.
            var bth = bll.ReportBTHDL(s.Customer, Mar, Apr, -1).Single();
            Assert.Equal(new[] { "Xăng", "Hợp lệ" }, new[] { bth.ProductName, bth.strStatus });
            // Cancelled certificates (status 5) are not listed.
            Assert.Equal(1, bll.GetPersonalIncomeTaxWithPaging(out total, 0, 10, s.Customer, Mar, Apr).Single().SCTu);
            bll.GetPersonalIncomeTaxUserReport(out total, 0, 10, new List<int?> { s.Customer }).ToList();
            Assert.Equal(1, total);
        }

        [Fact]
        public void CustomerAndAgencyReports()
        {
            var s = Seed(cs);
            var bll = new ReportBLL(cs);
            // The customer report finds the seller by date range; the agency's row gives the
            // template, series and the notice's last number 100.
            Assert.Equal("0101234567", bll.GetReportInfoCus(Mar, Apr).Single().Taxcode);
            var infused = bll.InfusedInvoice((int)s.Agency).Single();
            Assert.Equal(new object[] { Form, Serial, 100 }, new object[] { infused.KiHieuMauHD, infused.KiHieuHD, infused.ToiSo });
        }

        [Fact]
        public void ReportConnectionFromConfiguration()
        {
            // new ReportBLL() reads the report database of App.config; invoice statuses are
            // refreshed from the tax authority's messages there.
            var s = Seed(TestDb.Configured(), "0109999999", statusHd: true);
            using (var db = new EinvoinceEntities(TestDb.Configured()))
            {
                db.InvoiceMessage.Find(s.Inv[0]).StatusHD = 4;
                db.SaveChanges();
            }
            Assert.Equal(1, new ReportBLL().ReportInvoice(s.Customer, Mar, Apr, Status: 4).Single().SoHoaDon);
        }
    }
}
