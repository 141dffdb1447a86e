/*
 * Tests the product, province, alert, currency and payment-term business classes against a fresh
 * SQLite database, going through each class's public methods and asserting on what comes back.
 * Data written by one call is read back by later calls in the same test, so the steps inside a
 * test depend on their order. Rows that no business class writes, such as provinces and invoices,
 * are added straight through the entity context.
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
    /// <summary>Products, reference data, alerts, currencies and payment terms.</summary>
    public class ServiceTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each Fact, so every test gets its own empty
        /// database file and tests never see each other's rows.
        /// </summary>
        private readonly string cs = TestDb.Create();

        [Fact]
        public void ProductCatalogue()
        {
            var bll = new ProductBLL(cs);
            bll.InsertProduct(new ProductModel { ProductName = "Bút bi", Unit = "Cái", Price = 5000 }, 1, 7);
            bll.InsertProduct(new List<ProductModel>
            {
                new ProductModel { ProductName = "Giấy A4", Unit = "Ram", Price = 65000 },
                new ProductModel { ProductName = "Giấy A3", Unit = "Ram", Price = 90000 },
            }, 1, 7);
            bll.InsertCustomerProducts(new ProductModel { ProductName = "Mực in", Price = 1 }, 2, 7);
            // Customer 1 holds the pen and both papers, 3 in all; with no argument the count also
            // takes in customer 2's ink, giving 4.
            Assert.Equal(3, bll.GetProducts(1).Count());
            Assert.Equal(4, bll.GetProducts().Count());

            var paper = bll.GetTopProductByName(1, "Giấy");
            Assert.Equal(2, paper.Count);
            int total;
            // Both papers match "Giấy", so total reports the 2 matches while the page holds only
            // one row.
            var page = bll.GetProductsWithPaging(out total, 1, 1, 1, "Giấy").ToList();
            Assert.Equal(2, total);
            Assert.Single(page);
            Assert.Equal(2, bll.GetListProductByName(1, 10, out total, 1, "Giấy").Count);

            var pen = bll.GetProducts(1).Single(e => e.ProductName == "Bút bi");
            pen.Price = 6000;
            bll.UpdateProduct(pen, 1);
            Assert.Equal(6000, bll.GetProducts(1).Single(e => e.Id == pen.Id).Price);
            // The model read back from GetProducts carries a CreateDate.
            Assert.NotNull(pen.CreateDate);

            // Another customer's products are not found for this customer.
            var ink = bll.GetProducts(2).Single();
            bll.UpdateCustomerProducts(ink, 2, 8);
            Assert.Equal(7, bll.GetProducts(2).Single().CreateBy);
            // Deleting or updating customer 2's ink on behalf of customer 1 must raise a
            // BusinessException rather than change it.
            Assert.Throws<BusinessException>(() => bll.DeleteCustomerProducts(1, new[] { ink.Id }));
            Assert.Throws<BusinessException>(() => bll.UpdateProduct(ink, 1));
            // Removing the two papers leaves only the pen for customer 1.
            bll.DeleteProducts(paper.Select(e => e.Id).ToList(), 1);
            Assert.Single(bll.GetProducts(1));
        }

        [Fact]
        public void ProvincesAndDistricts()
        {
            // These rows go through the context because ProvinceBLL is only read from here.
            using (var db = new EinvoinceEntities(cs))
            {
                db.Province.Add(new Province { Id = "01", Name = "Hà Nội", PhoneCode = "024" });
                db.District.Add(new District { MA_DBHC_KB = "001", TEN = "Ba Đình", MA_TINH_HUYEN = "01" });
                db.SaveChanges();
            }
            var bll = new ProvinceBLL(cs);
            Assert.Equal("Hà Nội", bll.GetAll().Single().Name);
            Assert.Equal("Ba Đình", bll.GetAllDistrict().Single().TEN);
        }

        [Fact]
        public void DatedAlerts()
        {
            var bll = new AlertBLL(cs);
            bll.InsertAlert(new AlertModel { TaxCode = "0101", Title = "Bảo trì", Content = "a", From = DateTime.Now.AddDays(-1), to = DateTime.Now.AddDays(1) });
            bll.InsertAlert(new AlertModel { TaxCode = "", Title = "Chung", Content = "b", From = DateTime.Now.AddDays(-1), to = DateTime.Now.AddDays(1) });
            // This alert ran from nine to eight days ago, so it is expired.
            bll.InsertAlert(new AlertModel { TaxCode = "0101", Title = "Cũ", Content = "c", From = DateTime.Now.AddDays(-9), to = DateTime.Now.AddDays(-8) });
            // GetAlert returns every alert, expired ones included.
            Assert.Equal(3, bll.GetAlert().Count);
            // Alerts with no tax code are shown to everybody; expired ones are not.
            Assert.Equal(new[] { "Bảo trì", "Chung" }, bll.GetAlertWithDate("0101").Select(e => e.Title).OrderBy(e => e));
            // Both alerts with tax code "0101" come back, the expired one among them.
            Assert.Equal(2, bll.GetAlertByTaxCode("0101", "x").Count);

            var alert = bll.GetAlertByTaxCode("", "Chung").Single();
            alert.Content = "sửa";
            bll.UpdateAlert(alert, alert.Id);
            Assert.Equal("sửa", bll.GetAlertById(alert.Id).Content);
            bll.DeleteAlert(alert.Id);
            // Deleting an id that is already gone must raise a BusinessException.
            Assert.Throws<BusinessException>(() => bll.DeleteAlert(alert.Id));
            bll.DeleteMultiAlertById(bll.GetAlert().Select(e => e.Id).ToArray());
            Assert.Empty(bll.GetAlert());
        }

        [Fact]
        public void CurrenciesAndRounding()
        {
            var bll = new MoneyBLL(cs);
            bll.InsertConfigMoney(new MoneyModel { Code = "USD", Name = "Đô la", RoundAmountAfterTax = 2 });
            bll.InsertConfigMoney(new MoneyModel { Code = "EUR", Name = "Euro" });
            var usd = bll.GetConfigMoneyByInfo("USD").Single();
            Assert.Equal(2, bll.GetConfigMoneyById(usd.Id).RoundAmountAfterTax);
            usd.Name = "Đô la Mỹ";
            bll.UpdateConfigMoney(usd);
            Assert.Contains(bll.GetListMoney(), e => e.Name == "Đô la Mỹ");
            int total;
            // Total counts both currencies while the page holds one.
            Assert.Single(bll.GetConfigMoneyWithPaging(out total, 0, 1).ToList());
            Assert.Equal(2, total);
            bll.DeleteConfigById(usd.Id);
            Assert.Equal(new[] { "EUR" }, bll.GetMoneyCodes().Select(e => e.Code));
        }

        [Fact]
        public void PaymentTerms()
        {
            var bll = new MoneyBLL(cs);
            var cash = new PaymentTermsModel { PaymentTermCode = "TM", PaymentTermName = "Tiền mặt", Status = 1 };
            var bank = new PaymentTermsModel { PaymentTermCode = "CK", PaymentTermName = "Chuyển khoản", Status = 1 };
            bll.InsertPaymentTerm(cash);
            bll.InsertPaymentTerm(bank);
            // With null as the first argument, the listed term's status is expected to drop from 1
            // to 0.
            bll.UpdateStatusPaymentTerm(null, new[] { bank.Id });
            Assert.Equal(0, bll.GetTermByCode("CK").Status);
            bank.PaymentTermName = "CK ngân hàng";
            // Status is put back to 1 so the update restores it as well as renaming.
            bank.Status = 1;
            bll.UpdatePaymentTerm(bank);
            Assert.Equal("CK ngân hàng", bll.GetPaymentsTerms(paymentTermCode: "CK").Single().PaymentTermName);
            int total;
            Assert.Single(bll.GetPaymentTermWithPaging(out total, 1, 1).ToList());
            Assert.Equal(2, total);

            // A term that an invoice uses cannot be deleted.
            using (var db = new EinvoinceEntities(cs))
            {
                // The invoice points at the term by its code, not by its id.
                db.tblIvoice.Add(new tblIvoice { PaymentTerm = "TM" });
                db.SaveChanges();
            }
            Assert.Equal("Cấu hình hình thức thanh toán đang được sử dụng",
                Assert.Throws<BusinessException>(() => bll.DeletePaymentTerm(cash.Id)).Message);
            // No invoice uses "CK", so this delete succeeds and only "TM" is left.
            bll.DeletePaymentTerm(bank.Id);
            Assert.Equal(new[] { "TM" }, bll.GetTerms().Select(e => e.PaymentTermCode));
        }
    }
}
