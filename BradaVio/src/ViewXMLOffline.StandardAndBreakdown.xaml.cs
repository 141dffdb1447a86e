/*
 * Builds an HTML page for an electronic invoice from a DataSet and shows it in the window's
 * embedded browser. The constructor shows the signer's name from the certificate, calls
 * ContainColumn on the header tables, and then picks one HTML builder based on the DataSet's name.
 * Both builders here first pass the dataset through EncodeForHtml. They read header values from
 * row 0 of the Ivoice and CusivoiceTempt tables, turn each IvoiceDetail row into a table row, and
 * join fixed markup sections into one string. The constructor then hands that string to
 * webBrowser.NavigateToString, so the page is drawn only after the builder has finished.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BradaVio
{
    /// <summary>
    /// Interaction logic for ViewXMLOffline.xaml
    /// </summary>
    public partial class ViewXMLOffline : Window
    {
        /// <summary>
        /// Takes the invoice DataSet, a flag that adds a buyer signature box, and the certificate
        /// whose subject is shown as the signer. cert must not be null, because its name is read
        /// before anything else is done with it.
        /// </summary>
        public ViewXMLOffline(DataSet dataset,bool buyer, System.Security.Cryptography.X509Certificates.X509Certificate2 cert)
        {
            // Must run first, because lblCer and webBrowser are the XAML-created controls this
            // constructor uses next.
            InitializeComponent();
            // GetNameInfo with SimpleName and false returns the subject's simple name, not the
            // issuer's, so the label shows who holds the certificate.
            lblCer.Text = "Ký điện tử bởi: " + cert.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, false);
            // Kept in the _cert field for other members; nothing later in this constructor reads
            // it again.
            _cert = cert;
            // Stays empty if the switch below matches no DataSet name, and that empty string is
            // still passed to NavigateToString.
            var body = string.Empty;

            // The dataset keeps its header either in a table named Invoice or in one named Ivoice,
            // so the table whose columns are handed to ContainColumn depends on which one exists.
            if (dataset.Tables.Contains("Invoice"))
            {
                // Each call passes a column name and the table it belongs to. The names match
                // fields the builders read from row 0, such as AccBank, Bank, PaymentTerm,
                // StatusInvoice, IsConvert, IvoiceCode and Tax.
                ContainColumn("AccBank", dataset.Tables["CusivoiceTempt"]);
                ContainColumn("Bank", dataset.Tables["CusivoiceTempt"]);
                ContainColumn("AccBank", dataset.Tables["Invoice"]);
                ContainColumn("Bank", dataset.Tables["Invoice"]);
                ContainColumn("PaymentTerm", dataset.Tables["Invoice"]);
                ContainColumn("StatusInvoice", dataset.Tables["Invoice"]);
                ContainColumn("IsConvert", dataset.Tables["Invoice"]);
                ContainColumn("Bank", dataset.Tables["Invoice"]);
                ContainColumn("MoneyCode", dataset.Tables["Invoice"]);
                ContainColumn("IvoiceCode", dataset.Tables["Invoice"]);
                ContainColumn("Tax", dataset.Tables["Invoice"]);
            }
            else
            {
                // This branch names Ivoice, the table the builders below read. It also adds
                // CompanyId and the service-period columns, DauKyDichVu through ThanhTienDichVu,
                // which the Invoice branch does not list.
                ContainColumn("AccBank", dataset.Tables["CusivoiceTempt"]);
                ContainColumn("Bank", dataset.Tables["CusivoiceTempt"]);
                ContainColumn("AccBank", dataset.Tables["Ivoice"]);
                ContainColumn("Bank", dataset.Tables["Ivoice"]);
                ContainColumn("PaymentTerm", dataset.Tables["Ivoice"]);
                ContainColumn("StatusInvoice", dataset.Tables["Ivoice"]);
                ContainColumn("IsConvert", dataset.Tables["Ivoice"]);
                ContainColumn("Bank", dataset.Tables["Ivoice"]);
                ContainColumn("MoneyCode", dataset.Tables["Ivoice"]);
                ContainColumn("IvoiceCode", dataset.Tables["Ivoice"]);
                ContainColumn("CompanyId", dataset.Tables["Ivoice"]);
                ContainColumn("DauKyDichVu", dataset.Tables["Ivoice"]);
                ContainColumn("CuoiKyDichVu", dataset.Tables["Ivoice"]);
                ContainColumn("TieuThuDichVu", dataset.Tables["Ivoice"]);
                ContainColumn("DonGiaDichVu", dataset.Tables["Ivoice"]);
                ContainColumn("ThanhTienDichVu", dataset.Tables["Ivoice"]);
                ContainColumn("Tax", dataset.Tables["Ivoice"]);
            }

            // DataSetName selects the layout. Each case assigns a full HTML document to body, and
            // a name with no case leaves body empty.
            switch (dataset.DataSetName)
            {
                case "Invoice1":
                    body = BuildStandardInvoiceHtml(dataset, buyer);
                    break;
                case "DsInvoice2":
                    body = BuildVatBreakdownInvoiceHtml(dataset, buyer);
                    break;
                case "DsInvoice3":
                    body = BuildTicketInvoiceHtml(dataset, buyer);
                    break;
                case "DsInvoice4":
                    // For DsInvoice4, an Ivoice table that has an AirportCharges column gets the
                    // simple layout, and any other gets the VAT layout. Tables["Ivoice"] returns
                    // null when that table is missing, so such a dataset would fail on Columns
                    // here.
                    if (dataset.Tables["Ivoice"].Columns.Contains("AirportCharges"))
                    {
                        body = BuildInvoiceHtmlSimple(dataset, buyer);
                        break;
                    }
                    // Reached only when the AirportCharges check above is false, because the true
                    // branch breaks out before this line.
                    body = BuildVatInvoiceHtml(dataset, buyer);
                    break;
                case "DsInvoice5":
                    body = BuildStandardInvoiceHtml2(dataset, buyer);
                    break;
                case "DsInvoice6":
                    body = BuildBatchInvoiceHtml(dataset, buyer);
                    break;
                case "DsInvoice9":
                    body = BuildWaterBillHtml(dataset, buyer);
                    break;
                case "DsInvoiceSell":
                    body = TaoMauSell(dataset, buyer);
                    break;
                case "InvoiceXKKVCBN":
                    body = BuildInternalTransferSlipHtml(dataset, buyer);
                    break;
            }

            // The page is loaded from the in-memory string rather than from a file or URL, so any
            // resources it needs, such as the check image, must be addressable from the markup
            // itself.
            webBrowser.NavigateToString(body);
        }

        /// <summary>
        /// Builds the one-rate VAT invoice layout: header, seller and buyer blocks, a six-column
        /// item table, one VAT rate for the whole invoice, signature boxes, status lines and
        /// footer. Ivoice and CusivoiceTempt must each have at least one row, because every header
        /// value is read from Rows[0] and an empty table throws.
        /// </summary>
        private string BuildStandardInvoiceHtml(DataSet dataset, bool buyer)
        {
            // The parameter is replaced by the dataset EncodeForHtml returns, so every value read
            // below, including the detail rows, comes from that result and not from the caller's
            // dataset.
            dataset = EncodeForHtml(dataset);
            string rows = "";

            // Builds one table row per IvoiceDetail row, in table order, with six cells: STT,
            // ProductName, Unit, Number, Price and TotalMoney. An empty detail table leaves rows
            // as an empty string, so the body holds only the exchange-rate row.
            for (int i = 0; i < dataset.Tables["IvoiceDetail"].Rows.Count; i++)
            {
                rows += string.Format(@"<tr><td style='text-align: center;'>{0}</td><td><div>{1}</div></td><td style='text-align: center;'>{2}</td><td style='text-align: center;'>{3}</td><td style='text-align: right;'>{4}</td><td style='text-align: right;'>{5}</td></tr>"
                    , dataset.Tables["IvoiceDetail"].Rows[i]["STT"].ToString()
                    , dataset.Tables["IvoiceDetail"].Rows[i]["ProductName"].ToString()
                    , dataset.Tables["IvoiceDetail"].Rows[i]["Unit"].ToString()
                    , dataset.Tables["IvoiceDetail"].Rows[i]["Number"].ToString()
                    , dataset.Tables["IvoiceDetail"].Rows[i]["Price"].ToString()
                    , dataset.Tables["IvoiceDetail"].Rows[i]["TotalMoney"].ToString());
            }

            // Joins the buyer's account number and bank with one space. A DBNull value adds an
            // empty string, so an account "123" with no bank gives "123 ", and two empty values
            // give a single space.
            string payment = dataset.Tables["Ivoice"].Rows[0]["AccBank"] + " " + dataset.Tables["Ivoice"].Rows[0]["Bank"];

            // These values are read once into locals because the signature, status and footer
            // sections later in the method use them; the other fields are read inline where they
            // are printed.
            string companyName = dataset.Tables["Ivoice"].Rows[0]["CompanyName"].ToString();
            string dateOfSign = dataset.Tables["Ivoice"].Rows[0]["DateofSign"].ToString();
            string companySign = dataset.Tables["CusivoiceTempt"].Rows[0]["CompanySign"].ToString();
            string dateOfInvoice = dataset.Tables["Ivoice"].Rows[0]["DateofInvoice"].ToString();
            string ivoiceCode = dataset.Tables["Ivoice"].Rows[0]["IvoiceCode"].ToString();
            string statusInvoice = dataset.Tables["Ivoice"].Rows[0]["StatusInvoice"].ToString();
            string isConvert = dataset.Tables["Ivoice"].Rows[0]["IsConvert"].ToString();
            string webSiteFooter = dataset.Tables["Ivoice"].Rows[0]["WebsiteFooter"].ToString();

            // The buyer signature cell stays empty unless buyer is true. In that case it holds a
            // red bordered box with the buyer company name from Ivoice and DateofSign.
            string strBuyer = "";
            if (buyer)
            {
                // The bg_check class puts the check image behind the box through the stylesheet
                // defined in the head below.
                strBuyer = "<div class='bg_check' style = 'border: 1px solid red; padding: 5px;color: red;' ><p> ký bởi: " + companyName + " </p ><p > " + dateOfSign + " </p></div >";
            }


            // The head's stylesheet gives Details table cells and th a black border and defines
            // bg_check with img_check as the background url. That field's text is placed inside
            // url() as is, so both signature boxes show whatever it points to. The "ivoice"
            // lookups below find the Ivoice table because DataTableCollection falls back to a
            // case-insensitive match when only one table name differs by case.
            string body = "<!DOCTYPE html> <html><head> <meta charset='UTF-8'> <style> i{font-size: 13px;font-weight: normal;} p{font-size: 15px;} .Details>tbody>tr>td,.Details>tfoot>tr>td,th{font-size: 15px;border: 1px solid black;padding-top: 5px;} .th_second th, td{border-top: none;} .bg_check{background-image: url(" + this.img_check + ");background-repeat: no-repeat;background-position: right center;}</style> </head>";

            //div 1
            body += @"<body style='font-family: Arial, Helvetica, sans-serif;'><div style='width: 827px;margin: 0 auto; border:1px solid black; padding-right: 18px;padding-top:20px;'><table style='width:100%'>"
                + @"<tr><td style='border: none;width: 25%;' ><div style='text-align: right;padding-top: 10px;'></div></td>"
                + @"<td style='border: none;width: 50%;'><div style='text-align: center;'><h3 style='margin-bottom: 0px;font-size: 20px;'> HÓA ĐƠN GIÁ TRỊ GIA TĂNG</h3><h3 style='margin: 0px;font-size: 20px;'><i>(VAT INVOICE)</i></h3><p>" + dataset.Tables["ivoice"].Rows[0]["DateofInvoice"] + "</p></div></td>"
                + @"<td style='border: none;width: 25%;'><div ><p>Mẫu số <i>(Form)</i>: <b>" + dataset.Tables["CusivoiceTempt"].Rows[0]["TemptCode"] + "</b></p>"
                + @"<p > Ký hiệu <i>(Serial)</i>:  <b>" + dataset.Tables["CusivoiceTempt"].Rows[0]["Symbol"] + "</b> </p>"
                + @"<p > Số <i>(No)</i>: <b>" + dataset.Tables["Ivoice"].Rows[0]["InvoiceNumber"] + "</b></p></div></td></tr> </table>";
            //div 1 end

            //div 2
            body += string.Format(@"<div style='margin-top: 80px; margin-left: 20px;'>"
                    + @"<div><hr><p>Đơn vị bán hàng <i>(Seller's name)</i>: {0}</p><p>Mã số thuế <i>(Tax code)</i>: {1}</p><p>Địa chỉ <i>(Address)</i>: {2}</p><p>Điện thoại <i>(Tel) </i>: {3}</p><p>Số tài khoản <i>(A/c No.)</i>: {4}</p><hr></div> "
           + @"<div><p>Họ tên người mua hàng <i>(Buyer's name)</i>: {5}</p>"
           + @"<p>Tên đơn vị <i>(Company)</i>: {6}</p><p>Mã số thuế <i>(Tax code)</i>: {7}</p>"
           + @"<p>Địa chỉ <i>(Address) </i>: {8}</p><p>Số tài khoản <i>(A/c No.)</i>: {9}</p><p>Hình thức thanh toán <i>(Payment method)</i>: {10}</p></div>"
                    , dataset.Tables["CusivoiceTempt"].Rows[0]["CompanyName"]
                    , dataset.Tables["CusivoiceTempt"].Rows[0]["Taxcode"]
                    , dataset.Tables["CusivoiceTempt"].Rows[0]["Address"]
                    , dataset.Tables["CusivoiceTempt"].Rows[0]["PhoneNumber"]
                    , dataset.Tables["CusivoiceTempt"].Rows[0]["AccBank"]
                    , dataset.Tables["Ivoice"].Rows[0]["ContractName"]
                    , dataset.Tables["Ivoice"].Rows[0]["CompanyName"]
                    , dataset.Tables["Ivoice"].Rows[0]["CompanyTaxcode"]
                    , dataset.Tables["Ivoice"].Rows[0]["CompanyAdd"]
                    , payment
                    , dataset.Tables["Ivoice"].Rows[0]["PaymentTerm"]);

            //div 2 end


            //div 3
            body += @" <!-- Details --><div><table class='Details' style='border-collapse: collapse;'><thead style='background-color: RGB(255, 222, 196)'>"
                + "<tr><th style='border-spacing: 0px;'  width='40px'>STT<br><i>(No.)</i></th><th  width='330px'>Tên hàng hóa, dịch vụ<br><i>(Description)</i></th>"
                + "<th  width='110px'>Đơn vị tính<br><i>(Unit)</i></th><th  width='85px'>Số lượng<br><i>(Quantity)</i></th>"
                + "<th  width='110px'>Đơn giá<br><i>(Unit Price)</i></th><th  width='150px'>Thành tiền<br><i>(Amount)</i></th></tr>"
                + "<tr class='th_second'><th  width='40px'>1</th><th  width='330px'>2</th><th  width='110px'>3</th>"
                + "<th  width='85px'>4</th><th  width='110px'>5</th><th  width='150px'>6=4x5</th></tr></thead><tbody>" + rows + "<!-- Exchange --><tr><td></td>"
                + "<td style='text-align: center;height: 20px;'>" + dataset.Tables["Ivoice"].Rows[0]["ExchangeRate"] + "</td><td></td><td></td><td></td><td></td></tr></tbody>"
                  + "<tfoot><tr style='border-top: 1px solid #000; border-bottom: 1px solid #000; border-right: none;'>"
                + "<td colspan='5' style='padding: 8px;text-align: right;'><label>" + "Cộng tiền hàng<i>(Total)</i>: " + "</label></td>" //Cộng tiền hàng(Total)
                + "<td colspan='1' style='text-align: right'><label  style='width: 100%;'>" + dataset.Tables["Ivoice"].Rows[0]["TotalMoneyNoTax"] + "</label></td>"
                + "</tr><tr style='border-bottom: 1px solid #000; background-color: #0001'>"
                + "<td colspan='2' style='padding: 5px 0 5px 8px;border-right: none;'><label  style='display: block; float: left'>Thuế suất GTGT <i>(VAT rate)</i>: "
                + dataset.Tables["Ivoice"].Rows[0]["Tax"]
                + "</label></td>"
                + "<td colspan='3' style='text-align: right;border-left: none;padding: 8px'><label>" + "Tiền thuế GTGT <i>(VAT amount)</i>: " + "</label></td>"
                + "<td style='text-align: right'><label  style='width: 100%;'>" + dataset.Tables["Ivoice"].Rows[0]["MoneyTax"] + "</label></td>"
                + "</tr><tr style='border-top: 1px solid #000; border-bottom: 1px solid #000; border-right: none; background-color: #0001'>"
                + "<td colspan='5' style='padding: 8px;text-align: right;'><label>" + "Tổng cộng tiền thanh toán<i>(Total payment)</i>:" + "</label></td>"
                + "<td style='text-align: right'>" + dataset.Tables["Ivoice"].Rows[0]["TotalMoney"] + "</td></tr><tr style='background-color: #0001'><td colspan='2' "
                + "style='padding: 8px;border-right: none;'><label >" + "Số tiền viết bằng chữ <i>(Amount in words)</i>:" + "</label></td><td colspan='4'style=' border-left: none;'>"
                + dataset.Tables["Ivoice"].Rows[0]["TextTotalMoney"] + "</td></tr></tfoot></table>";
            //div 3 end

            //div 4
            body += @"<!-- Signal --><table style='width: 100%;margin-top:30px;'>"
                   + "<tr><td style='width: 35%;'><p style='text-align: center;'><b>Người mua hàng</b> <i><b>(Buyer)</b></i></p></td>"
                   + "<td style='width: 30%;'></td>"
                   + "<td style='width: 35%;'><p style='text-align: center;'><b>Người bán hàng</b> <i><b>(Seller)</b></i></p></td></tr>"
                   + "<tr><td >" + strBuyer + "</td>"
                   + "<td></td>"
                   + "<td><div class='bg_check' style='border: 1px solid red; padding: 5px;color: red;'><p>" + companySign + "</p><p>Ký " + dateOfInvoice + "</p></div></td></tr></table>";

            //div 4 end

            //div 5
            body += @"<!-- Status Invoice  --> <div style='text-align: center;'><p>" + ivoiceCode + "</p></div> " +
                    "<div style='text-align: center;'><p>" + statusInvoice + "</p></div> " +
                   "<div style='text-align: center;'><p>" + isConvert + "</p></div>";


            //div 6
            body += @"<!-- footer --><div style='clear: both; font-size: 11px; font-style: italic; text-align: center; border-top: 1px dashed #000; width: 100%;'>"
                + "Cung cấp giải pháp hóa đơn điện tử: Example Invoice Solutions JSC, MST:0000000000"
                + ", website:" + webSiteFooter + ", hotline: 19000000 - 19000001</div></div></div> </div></body></html>";


            // The document is, in order: a three-column header with title, invoice date, form,
            // serial and number; seller data from CusivoiceTempt and buyer data from Ivoice; items
            // plus an exchange-rate row; totals of 5+1, 2+3+1, 5+1 and 2+4 cells, matching the six
            // item columns; the buyer and seller signature boxes, where the seller box shows
            // CompanySign and DateofInvoice; IvoiceCode, StatusInvoice and IsConvert as centred
            // lines; and the footer with WebsiteFooter. The "6=4x5" heading is only a label,
            // because the amount comes from the stored TotalMoney.
            return body;
        }

        /// <summary>
        /// Builds the VAT layout where each item carries its own rate. Below the seven-column item
        /// table it adds a summary that splits amounts by tax class: not taxed, 0%, 5%, 8%, 10% and
        /// not declared. Header, seller, buyer, signature, status and footer sections are built as
        /// in BuildStandardInvoiceHtml, with the same need for a row 0 in Ivoice and
        /// CusivoiceTempt.
        /// </summary>
        private string BuildVatBreakdownInvoiceHtml(DataSet dataset, bool buyer)
        {
            // All reads below go through the dataset EncodeForHtml returns, which replaces the
            // argument before any value is put into the markup.
            dataset = EncodeForHtml(dataset);
            string rows = "";

            // Seven cells per IvoiceDetail row. Unlike the single-rate layout, this reads the
            // Quantity and Amount columns and adds the line's Tax, which fills the VAT rate column
            // numbered 7 in the heading.
            for (int i = 0; i < dataset.Tables["IvoiceDetail"].Rows.Count; i++)
            {
                rows += string.Format(@"<tr><td style='text-align: center;'>{0}</td><td><div>{1}</div></td><td style='text-align: center;'>{2}</td><td style='text-align: center;'>{3}</td><td style='text-align: right;'>{4}</td><td style='text-align: right;'>{5}</td><td style='text-align: right;'>{6}</td></tr>"
                    , dataset.Tables["IvoiceDetail"].Rows[i]["STT"]
                    , dataset.Tables["IvoiceDetail"].Rows[i]["ProductName"]
                    , dataset.Tables["IvoiceDetail"].Rows[i]["Unit"]
                    , dataset.Tables["IvoiceDetail"].Rows[i]["Quantity"]
                    , dataset.Tables["IvoiceDetail"].Rows[i]["Price"]
                    , dataset.Tables["IvoiceDetail"].Rows[i]["Amount"]
                    , dataset.Tables["IvoiceDetail"].Rows[i]["Tax"]);
            }

            // Same account and bank join as the single-rate layout: one space between the two, and
            // DBNull adds nothing.
            string payment = dataset.Tables["Ivoice"].Rows[0]["AccBank"] + " " + dataset.Tables["Ivoice"].Rows[0]["Bank"];

            string companyName = dataset.Tables["Ivoice"].Rows[0]["CompanyName"].ToString();
            string dateOfSign = dataset.Tables["Ivoice"].Rows[0]["DateofSign"].ToString();
            string companySign = dataset.Tables["CusivoiceTempt"].Rows[0]["CompanySign"].ToString();
            string dateOfInvoice = dataset.Tables["Ivoice"].Rows[0]["DateofInvoice"].ToString();
            string ivoiceCode = dataset.Tables["Ivoice"].Rows[0]["IvoiceCode"].ToString();
            string statusInvoice = dataset.Tables["Ivoice"].Rows[0]["StatusInvoice"].ToString();
            string isConvert = dataset.Tables["Ivoice"].Rows[0]["IsConvert"].ToString();
            string webSiteFooter = dataset.Tables["Ivoice"].Rows[0]["WebsiteFooter"].ToString();

            // Filled only when buyer is true, giving a signed box with the buyer company name and
            // DateofSign; otherwise the buyer signature cell is left empty.
            string strBuyer = "";
            if (buyer)
            {
                strBuyer = "<div class='bg_check' style = 'border: 1px solid red; padding: 5px;color: red;' ><p > ký bởi: " + companyName + " </p ><p > " + dateOfSign + " </p ></div >";
            }

            // A blank or whitespace Deduct gives null, which adds nothing when concatenated into
            // the 5% and 10% labels. Deduct "20" gives "20%", so the 5% label reads "GTGT 5% 20%"
            // before the English text.
            string deduct
                = string.IsNullOrWhiteSpace(dataset.Tables["Ivoice"].Rows[0]["Deduct"].ToString())
                ? null
                : string.Format("{0}%", dataset.Tables["Ivoice"].Rows[0]["Deduct"].ToString());


            // The stylesheet also makes Details tables full width with collapsed borders, so the
            // item table, the tax summary and the amount-in-words table line up as one stacked
            // grid. The item table uses a two-row heading, Vietnamese then English, with
            // border-bottom and border-top removed so each pair looks like one cell, and it closes
            // after the exchange-rate row, which needs seven cells.
            string body = "<!DOCTYPE html> <html><head> <meta charset='UTF-8'> <style> i{font-size: 12px;font-weight: normal;} p{font-size: 15px;} .Details>tbody>tr>td,.Details>tfoot>tr>td,th{font-size: 15px;border: 1px solid black;padding-top: 5px;} .th_second th, td{border-top: none;} .Details{width: 100%;border-collapse: collapse;} .bg_check{background-image: url(" + this.img_check + ");background-repeat: no-repeat;background-position: right center;}</style> </head>";

            //div 1
            body += @"<body style='font-family: Arial, Helvetica, sans-serif;'><div style='width: 827px;margin: 0 auto; border:1px solid black; padding-right: 18px;padding-top:20px;'><table style='width:100%'><tr><td style='border: none;width: 25%;' ><div style='text-align: right;padding-top: 10px;'></div></td><td style='border: none;width: 50%;'><div style='text-align: center;'>"
   + "<h3 style='margin-bottom: 0px;font-size: 20px'> HÓA ĐƠN GIÁ TRỊ GIA TĂNG</h3><h3 style='margin: 0px;font-size: 20px'><i>(VAT INVOICE)</i></h3>"
   + "<p>" + dataset.Tables["ivoice"].Rows[0]["DateofInvoice"]
   + "</p></div></td>"
   + "<td style='border: none;width: 25%;'><div ><p>Mẫu số <i>(Form)</i>: <b>" + dataset.Tables["CusivoiceTempt"].Rows[0]["TemptCode"]
    + "</b></p><p > Ký hiệu <i>(Serial)</i>:  <b>" + dataset.Tables["CusivoiceTempt"].Rows[0]["Symbol"]
     + "</b> </p><p > Số <i>(No)</i>: <b>" + dataset.Tables["Ivoice"].Rows[0]["InvoiceNumber"]
     + "</b></p></div></td></tr> </table>";



            //div 2
            body += string.Format(@"<div style='margin-top: 80px; margin-left: 20px;'><div><p>Đơn vị bán hàng <i>(Seller's name)</i>: {0}</p>"
               + "<p>Mã số thuế <i>(Tax code)</i>: {1}</p>"
               + "<p>Địa chỉ <i>(Address)</i>: {2}</p>"
               + "<p>Điện thoại <i>(Tel) </i>: {3}</p>"
               + "<p>Số tài khoản <i>(A/c No.)</i>: {4}</p><hr>"
               + "</div> "

                + "<div><p>Họ tên người mua hàng <i>(Buyer's name)</i>: {5}</p>"
                + "<p>Tên đơn vị <i>(Company)</i>: {6}</p>"
                + "<p>Mã số thuế <i>(Tax code)</i>: {7}</p>"
                + "<p>Địa chỉ <i>(Address) </i>: {8}</p>"
                + "<p>Số tài khoản <i>(A/c No.)</i>: {9}</p>"
                + "<p>Hình thức thanh toán <i>(Payment method)</i>: {10}</p>"
                + "</div>"
                   , dataset.Tables["CusivoiceTempt"].Rows[0]["CompanyName"]
                   , dataset.Tables["CusivoiceTempt"].Rows[0]["Taxcode"]
                   , dataset.Tables["CusivoiceTempt"].Rows[0]["Address"]
                   , dataset.Tables["CusivoiceTempt"].Rows[0]["PhoneNumber"]
                   , dataset.Tables["CusivoiceTempt"].Rows[0]["AccBank"]
                   , dataset.Tables["Ivoice"].Rows[0]["ContractName"]
                   , dataset.Tables["Ivoice"].Rows[0]["CompanyName"]
                   , dataset.Tables["Ivoice"].Rows[0]["CompanyTaxcode"]
                   , dataset.Tables["Ivoice"].Rows[0]["CompanyAdd"]
                   , payment
                   , dataset.Tables["Ivoice"].Rows[0]["PaymentTerm"]);

            //div 2 end


            //div 3
            body += @"<!-- Details --> <div> <table class='Details' style='border-collapse: collapse;'  > <thead> <tr> <th  width='40px' style='border-bottom:none;'>STT</th> "
                  + @"<th  width='318px' style='border-bottom:none;'>Tên hàng hóa, dịch vụ</th> <th  width='70px' style='border-bottom:none;'>Đơn vị tính</th> <th  width='70px' style='border-bottom:none;'>Số lượng</th> "
                  + @"<th  width='91px' style='border-bottom:none;'>Đơn giá</th> <th  width='133px' style='border-bottom:none;'>Thành tiền<br> trước thuế</th> "
                  + @"<th  width='108px' style='border-bottom:none;'>Thuế suất GTGT</th> </tr> <tr> "
                  + @"<th  width='40px' style='border-top:none;'><i>(No.)</i></th> <th  width='318px' style='border-top:none;'><i>(Description)</i></th> <th  width='70px' style='border-top:none;'><i>(Unit)</i></th> <th  width='70px' style='border-top:none;'><i>(Quantity)</i></th> "
                  + @"<th  width='91px' style='border-top:none;'><i>(Unit Price)</i></th> <th  width='133px' style='border-top:none;border-left:none;'><i>(Amount before VAT)</i></th> "
                  + @"<th  width='108px' style='border-top:none;'><i>(VAT rate)</i></th> </tr> <tr class='th_second'> "
                  + @"<th  width='40px'>1</th> <th  width='318px'>2</th> <th  width='70px'>3</th> <th  width='70px'>4</th> <th  width='91px'>5</th> <th  width='133px'>6=4x5</th> "
                  + @"<th  width='108px'>7</th> </tr> </thead> <tbody>" + rows + "<!-- Exchange --><tr><td></td>"
                + @"<td style='text-align: center;height: 20px;'>" + dataset.Tables["Ivoice"].Rows[0]["ExchangeRate"] + "</td><td></td><td></td><td></td><td></td><td></td></tr></tbody></table>";

            // Starts a second Details table of five columns: label, amount before tax, rate, tax,
            // and total. A colspan-5 empty row spaces it from the item table. For the not-taxed
            // class, KCT, the tax is a fixed 0 and AmountNoTax fills both the before-tax and total
            // cells.
            body += string.Format(@"<table class='Details' style='width: 100%;border-collapse: collapse;'> <tbody><tr><td colspan='5' style='height:25px;border-top:none'></td> </tr> "
                + @"<tr> <td style='width: 720px;padding:8px;border-top:none;'>Hàng hóa dịch vụ không tính thuế GTGT <i>(Total amount not subject to VAT)</i> </td> "
                + @"<td style='width: 112px;border-top:none;text-align: right;'>{0}</td> <td style='width: 70px;border-top:none;text-align: right;'>KCT</td>"
                + @"<td style='width: 85px;border-top:none;text-align: right;'>0</td> <td style='width: 133px;border-top:none;text-align: right;'>{1}</td> </tr>"
                , dataset.Tables["ivoice"].Rows[0]["AmountNoTax"]
                , dataset.Tables["ivoice"].Rows[0]["AmountNoTax"]);

            // The 0% class shows AmountNoTax0 as both before-tax amount and total, with the tax
            // cell fixed at 0, because a zero rate adds nothing.
            body += string.Format(@"<tr><td style= 'width: 720px;padding:8px 0px 8px 8px;' > Hàng hóa dịch vụ chịu thuế GTGT 0% <i>(Total amount subject to 0% VAT)</i></td>"
                      + @"<td style= 'width: 112px;text-align: right;' >{0}</td><td style= 'width: 70px;text-align: right;' > 0%</td>"
                      + @"<td style = 'width: 85px;text-align: right;' >0</td><td style= 'width: 133px;text-align: right;' >{1}</td></tr>"
                , dataset.Tables["ivoice"].Rows[0]["AmountNoTax0"]
               , dataset.Tables["ivoice"].Rows[0]["AmountNoTax0"]);

            // deduct is joined into the format text here, so with Deduct "20" the label cell ends
            // with "5% 20%". The three amounts come from AmountNoTax5, AmountTax5 and Amount5.
            body += string.Format(@"<tr><td style= 'width: 720px;padding:8px 0px  8px 8px;' > Hàng hóa dịch vụ chịu thuế GTGT 5% " + deduct + " <i>(Total amount subject to 5% VAT)</i></td>"
                + @"<td style= 'width: 112px;text-align: right;' >{0}</td><td style= 'width: 70px;text-align: right;' > 5%</td><td style= 'width: 85px;text-align: right;' >{1}</td>"
                + @"<td style= 'width: 133px;text-align: right;' >{2}</td></tr>"
                , dataset.Tables["ivoice"].Rows[0]["AmountNoTax5"]
                , dataset.Tables["ivoice"].Rows[0]["AmountTax5"]
                , dataset.Tables["ivoice"].Rows[0]["Amount5"]);

            // The 8% row never shows deduct, unlike the 5% and 10% rows. Its amounts come from
            // AmountNoTax8, AmountTax8 and Amount8.
            body += string.Format(@"<tr><td style= 'width: 720px;padding:8px 0px  8px 8px;' > Hàng hóa dịch vụ chịu thuế GTGT 8% <i>(Total amount subject to 8% VAT)</i></td>"
                + @"<td style= 'width: 112px;text-align: right;' >{0}</td><td style= 'width: 70px;text-align: right;' > 8%</td><td style= 'width: 85px;text-align: right;' >{1}</td>"
                + @"<td style= 'width: 133px;text-align: right;' >{2}</td></tr>"
                , dataset.Tables["ivoice"].Rows[0]["AmountNoTax8"]
                , dataset.Tables["ivoice"].Rows[0]["AmountTax8"]
                , dataset.Tables["ivoice"].Rows[0]["Amount8"]);

            // Same shape as the 5% row: deduct goes into the label, and the cells show
            // AmountNoTax10, AmountTax10 and Amount10.
            body += string.Format(@"<tr><td style= 'width: 720px;padding:8px 0px  8px 8px;' > Hàng hóa dịch vụ chịu thuế GTGT 10% " + deduct + " <i>(Total amount subject to 10% VAT)</i></td>"
                   + @"<td style= 'width: 112px;text-align: right;' >{0}</td><td style= 'width: 70px;text-align: right;' > 10%</td><td style= 'width: 85px;text-align: right;' >{1}</td>"
                   + @"<td style= 'width: 133px;text-align: right;' >{2}</td></tr>"
                , dataset.Tables["ivoice"].Rows[0]["AmountNoTax10"]
                , dataset.Tables["ivoice"].Rows[0]["AmountTax10"]
                , dataset.Tables["ivoice"].Rows[0]["Amount10"]);

            // The not-declared class shows a 0% rate and a tax of 0, and repeats AmountNoTaxKKKNT
            // as both before-tax amount and total.
            body += string.Format(@"<tr><td style= 'width: 720px;padding:8px 0px 8px 8px;' > Hàng hóa không kê khai nộp thuế GTGT <i>(Total amount not declared VAT)</i></td>"
                    + @"<td style= 'width: 112px;text-align: right;' >{0}</td><td style= 'width: 70px;text-align: right;' > 0%</td>"
                    + @"<td style = 'width: 85px;text-align: right;' >0</td><td style= 'width: 133px;text-align: right;' >{1}</td></tr>"
                , dataset.Tables["ivoice"].Rows[0]["AmountNoTaxKKKNT"]
                , dataset.Tables["ivoice"].Rows[0]["AmountNoTaxKKKNT"]);

            // The total row takes TotalMoneyNoTax, MoneyTax and TotalMoney from Ivoice rather than
            // adding up the class rows above, and leaves the rate cell blank.
            body += string.Format(@"<tr><td style= 'width: 720px;padding:8px 0px  8px 8px;' > Tổng cộng <i>(Total)</i></td>"
                    + @"<td style= 'width: 112px;text-align: right;' >{0}</td><td style= 'width: 70px;text-align: right;' ></td><td style= 'width: 85px;text-align: right;' >{1}</td>"
                    + @"<td style= 'width: 133px;text-align: right;' >{2}</td></tr>"
                , dataset.Tables["ivoice"].Rows[0]["TotalMoneyNoTax"]
                , dataset.Tables["ivoice"].Rows[0]["MoneyTax"]
                , dataset.Tables["ivoice"].Rows[0]["TotalMoney"]);

            // The grand total uses colspan 4 plus one value cell to fill the five summary columns,
            // repeating TotalMoney, and closes the summary table.
            body += @"<tr><td colspan='4' style='padding:8px;border-right: none;'>Tổng cộng tiền thanh toán <i>(Grand total):</i></td>"
                + @"<td style='text-align: right;'>" + dataset.Tables["ivoice"].Rows[0]["TotalMoney"] + "</td></tr></tbody></table>";

            // Amount in words goes in its own Details table, with the label cell at 40% width and
            // TextTotalMoney in the rest.
            body += @"<table class='Details'><tbody><tr>"
                + @"<td style='padding: 8px;border-right: none;border-top: none;width: 40%;'>"
                + @"<label>" + "Số tiền viết bằng chữ <i>(Amount in words)</i>:" + "</label>"
                + @"</td><td style='border-left:none;border-top: none;'>"
                + dataset.Tables["ivoice"].Rows[0]["TextTotalMoney"]
               + @"</td></tr></tbody></table>";
            //div 3 end

            //div 4
            body += @"<!-- Signal --><table style='width: 100%;margin-top:30px;'>"
                   + "<tr><td style='width: 35%;'><p style='text-align: center;'><b>Người mua hàng</b> <i><b>(Buyer)</b></i></p></td>"
                   + "<td style='width: 30%;'></td>"
                   + "<td style='width: 35%;'><p style='text-align: center;'><b>Người bán hàng</b> <i><b>(Seller)</b></i></p></td></tr>"
                   + "<tr><td >" + strBuyer + "</td>"
                   + "<td></td>"
                   + "<td><div class='bg_check' style='border: 1px solid red; padding: 5px;color: red;'><p>" + companySign + "</p><p>Ký " + dateOfInvoice + "</p></div></td></tr></table>";

            //div 4 end

            //div 5
            body += @"<!-- Status Invoice  --> <div style='text-align: center;'><p>" + ivoiceCode + "</p></div> " +
                    "<div style='text-align: center;'><p>" + statusInvoice + "</p></div> " +
                   "<div style='text-align: center;'><p>" + isConvert + "</p></div>";


            //div 6
            body += @"<!-- footer --><div style='clear: both; font-size: 11px; font-style: italic; text-align: center; border-top: 1px dashed #000; width: 100%;'>"
                + "Cung cấp giải pháp hóa đơn điện tử: Example Invoice Solutions JSC, MST:0000000000"
                + ", website:" + webSiteFooter + ", hotline: 19000000 - 19000000</div></div></div> </div></body></html>";


            // The rest of the document, the signature table, status lines and footer, has the same
            // structure as in BuildStandardInvoiceHtml. The seller box shows CompanySign and
            // DateofInvoice, and the buyer box appears only when buyer is true.
            return body;
        }
    }
}
