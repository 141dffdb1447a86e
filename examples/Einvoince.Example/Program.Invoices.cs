/*
 * Builds an invoice chain for one seller, in order: a seller with a user, an invoice form, a
 * template on that form, a numbering notice on the template that is then approved, and one invoice
 * under that notice. It then lists the first page of the seller's invoices. Each step uses the id
 * returned by the step before it, so the order of the calls cannot change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.Domain;
using Einvoince.Service;

namespace Einvoince.Example
{
    internal static partial class Program
    {
        static partial void Invoices()
        {
            int seller = new CustomerBLL().InsertSeller(new CustomerModel { Name = "Công ty Bán", Taxcode = "0109998887", Status = 1 }, 1);
            // The user is linked to the seller through the id that InsertSeller returned, and
            // user.Id is read only after AddUser has run.
            var user = new UserModel { UserName = "ketoan", FullName = "Kế toán", Email = "ketoan@example.vn", CustomerId = seller, UserType = 1 };
            new UserBLL().AddUser(user, 1);

            var invoices = new InvoiceBLL();
            invoices.InsertCusInvoiceTempt(new CusIvoiceTemptModel { Name = "Hóa đơn GTGT", Code = "01GTKT", Type = 1, InvoiceType = 1, Status = 1, CustomerID = 0 });
            // The form is stored with CustomerID 0 and found again by its code. If several forms
            // share "01GTKT", the first one is taken.
            int form = invoices.GetCusInvoiceTemptByCode("01GTKT").First().Id;
            int template = invoices.AddInvoiceTempt(new InvoiceTemptModel { TemptCode = "1", Symbol = "C26TAA", Name = "Công ty Bán", Taxcode = "0109998887", CusivoiceTemptId = form, type = "1" }, seller, user.Id);
            var notices = new NoticeBLL();
            // Number is 100 because the range 1 to 100 holds 100 numbers (100 - 1 + 1).
            int notice = notices.AddNotice(new NoticeCustomerModel { IvoiceTemptId = template, Symbol = "C26TAA", FromNumber = 1, ToNumber = 100, Number = 100, NoticeissuedDate = DateTime.Today }, seller, user.Id);
            // The notice is approved before any invoice is issued under it.
            notices.ApproveNotice(notice, user.Id, "thong-bao.pdf");
            Console.WriteLine("Template {0} and notice {1} (status {2})", template, notice, notices.GetNotice(notice, seller, 0).Status);

            // The amounts agree with the single line below: 20 × 5000 = 100000 before tax, 10% of
            // that is 10000, and the total is 110000.
            var invoice = new InvoiceModel
            {
                NoticeissuedId = notice, DateofInvoice = DateTime.Now, MoneyCode = "VND", ExchangeRate = 1, CompanyName = "Khách hàng A",
                TotalMoneyNoTax = 100000, Tax = 10, MoneyTax = 10000, TotalMoney = 110000, TextTotalMoney = "Một trăm mười nghìn đồng"
            };
            var lines = new List<InvoiceDetailModel> { new InvoiceDetailModel { ProductName = "Bút bi", Unit = "Cái", Number = 20, Price = 5000, TotalMoney = 100000, Tax = 10 } };
            long id = invoices.InsertInvoice(invoice, seller, user.Id, lines, false, true);
            // The number is assigned in a separate call after the insert, using the id that
            // InsertInvoice returned.
            invoices.SetInvoiceNumber(id, seller);
            int total;
            foreach (var row in new InvoiceBLL().GetListInvoices(out total, 0, 10, seller))
                Console.WriteLine("Invoice {0} {1} no. {2}: {3} {4:N0} (code {5})", row.TemptCode, row.Symbol, row.InvoiceNumber, row.CompanyName, row.TotalMoney, row.IvoiceCode);
        }
    }
}
