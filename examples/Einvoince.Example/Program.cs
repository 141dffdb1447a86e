/*
 * Rebuilds an SQLite database file in the program's folder from the schema script. It then calls
 * the product, currency, payment-term and alert services on that database and prints what each one
 * lists, and ends with the invoice walk-through. The services run only after the script has
 * created the tables and the connection has been closed.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Einvoince.Domain;
using Einvoince.Service;

namespace Einvoince.Example
{
    /// <summary>
    /// Makes a fresh database file from the schema, runs a few jobs of the service library on it
    /// and prints what came back.
    /// </summary>
    internal static partial class Program
    {
        private static void Main()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string file = Path.Combine(folder, "example.db");
            // The old file is removed so every run starts empty. File.Delete does not throw when
            // the file is absent.
            File.Delete(file);
            using (var connection = new SQLiteConnection("data source=" + file))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                // The whole schema script is sent as one command text and run in a single
                // ExecuteNonQuery.
                command.CommandText = File.ReadAllText(Path.Combine(folder, "EinvoinceModel.edmx.sql"));
                command.ExecuteNonQuery();
            }
            // From here on, relative paths resolve against the folder that holds example.db and
            // the schema script.
            Directory.SetCurrentDirectory(folder);

            var products = new ProductBLL();
            // Both products are inserted with the arguments 1, 1, and GetProducts(1) lists them
            // back below.
            products.InsertProduct(new ProductModel { ProductCode = "SP01", ProductName = "Bút bi", Unit = "Cái", Price = 5000 }, 1, 1);
            products.InsertProduct(new ProductModel { ProductCode = "SP02", ProductName = "Giấy A4", Unit = "Ram", Price = 65000 }, 1, 1);
            // ToList reads every product before any line is printed.
            foreach (var product in products.GetProducts(1).ToList())
                Console.WriteLine("Product {0}: {1} {2} {3}", product.Id, product.ProductName, product.Unit, product.Price);

            var money = new MoneyBLL();
            money.InsertConfigMoney(new MoneyModel { Code = "USD", Name = "Đô la Mỹ", RoundAmountAfterTax = 2 });
            money.InsertPaymentTerm(new PaymentTermsModel { PaymentTermCode = "TM", PaymentTermName = "Tiền mặt", Status = 1 });
            foreach (var currency in money.GetListMoney())
                Console.WriteLine("Currency {0} {1}", currency.Code, currency.Name);
            foreach (var term in money.GetTerms().ToList())
                Console.WriteLine("Payment term {0} {1}", term.PaymentTermCode, term.PaymentTermName);

            var alerts = new AlertBLL();
            // The window runs from one day before now to one day after, so the current time lies
            // inside it.
            alerts.InsertAlert(new AlertModel { TaxCode = "0101234567", Title = "Bảo trì", Content = "Hệ thống bảo trì", From = DateTime.Now.AddDays(-1), to = DateTime.Now.AddDays(1) });
            foreach (var alert in alerts.GetAlertWithDate("0101234567"))
                Console.WriteLine("Alert for {0}: {1}", alert.TaxCode, alert.Title);

            // Runs last, on the same database.
            Invoices();
        }

        /// <summary>A template, a notice and an invoice (Program.Invoices.cs, built with the invoice group).</summary>
        static partial void Invoices();
    }
}
