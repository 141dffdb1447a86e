/*
 * Builds printable HTML for two invoice-style documents from a DataSet, and supplies
 * value-formatting helpers and the window's code-built layout. The two builders read header values
 * from row 0 of the template and invoice tables and one table row per detail row. Every value
 * passes through HtmlText before it is placed in the markup. Both builders embed img_check as a
 * CSS background image for their signature boxes. ToComa, ToComaCover, ToStr, ToDateTime and ToInt
 * turn loosely typed cell values into display text or numbers, and most return a fallback instead
 * of throwing. InitializeComponent creates lblCer and webBrowser, which lblCer_Click and other
 * members of the partial class rely on.
 */
using log4net;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using System.Xml.Serialization;
using Library;
using Library.Extensions;
using DevExpress.Xpf.PdfViewer;
using System.Data;
using Einvoince.Domain;

namespace BradaVio
{
    /// <summary>
    /// Interaction logic for ViewXMLOffline.xaml
    /// </summary>
    public partial class ViewXMLOffline : Window
    {
        /// <summary>
        /// Returns a complete HTML page for an internal transfer slip. Preconditions: the DataSet
        /// must contain "CusivoiceTempt" and "Invoice" tables with at least one row each, plus an
        /// "InvoiceDetail" table, and every column read here must exist. A missing table gives a
        /// NullReferenceException, an empty table gives an IndexOutOfRangeException from Rows[0],
        /// and a missing column gives an ArgumentException. Only row 0 of each header table is
        /// read, so any extra rows are ignored.
        /// </summary>
        string BuildInternalTransferSlipHtml(DataSet dataset, bool buyer)
        {
            // Issuer details come from the template table. HtmlText turns DBNull into an empty
            // string, so a null cell prints as a blank label value rather than failing.
            string companyname = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["CompanyName"]);
            string companytaxcode = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Taxcode"]);
            string companyaddress = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Address"]);
            string companyphonenumber = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["PhoneNumber"]);
            string companyacc = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["AccBank"]);
            string companyphoufnect = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["TemptCode"]);
            string companysumpol = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Symbol"]);
            // The remaining header fields come from row 0 of "Invoice". The slip prints
            // PlaceofExport as the issuing warehouse, Supplier as the source and PlaceofImport as
            // the receiving warehouse, whatever the variable names say.
            string numberinvocie = HtmlText(dataset.Tables["Invoice"].Rows[0]["InvoiceNumber"]);
            var bank = dataset.Tables["Invoice"].Rows[0]["AccBank"] + " " + dataset.Tables["Invoice"].Rows[0]["Bank"];
            string commandno = HtmlText(dataset.Tables["Invoice"].Rows[0]["ManeuverCommandNo"]);
            string commanddate = HtmlText(dataset.Tables["Invoice"].Rows[0]["ManeuverCommandDate"]);
            string commanddepartments = HtmlText(dataset.Tables["Invoice"].Rows[0]["ManeuverCommandDepartment"]);
            string commandabout = HtmlText(dataset.Tables["Invoice"].Rows[0]["ManeuverAbout"]);
            string transportername = HtmlText(dataset.Tables["Invoice"].Rows[0]["TransporterName"]);
            string contractno = HtmlText(dataset.Tables["Invoice"].Rows[0]["ContractNo"]);
            string toolsdriven = HtmlText(dataset.Tables["Invoice"].Rows[0]["ModesofTransport"]);
            string outputstorage = HtmlText(dataset.Tables["Invoice"].Rows[0]["PlaceofExport"]);
            string importstorage = HtmlText(dataset.Tables["Invoice"].Rows[0]["Supplier"]);
            string exportstorage = HtmlText(dataset.Tables["Invoice"].Rows[0]["PlaceofImport"]);
            string totalsum = HtmlText(dataset.Tables["Invoice"].Rows[0]["TotalAmount"]);
            string signDate = HtmlText(dataset.Tables["Invoice"].Rows[0]["DateofSign"]);
            string companysign = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["CompanySign"]);
            string invoiceDate = HtmlText(dataset.Tables["Invoice"].Rows[0]["DateofInvoice"]);
            var ivoiceCode = HtmlText(dataset.Tables["Invoice"].Rows[0]["IvoiceCode"]);
            var statusInvoice = HtmlText(dataset.Tables["Invoice"].Rows[0]["StatusInvoice"]);
            var IsConvert = HtmlText(dataset.Tables["Invoice"].Rows[0]["IsConvert"]);

            // Builds one <tr> per detail row. With no detail rows the table shows only its header
            // and the total row.
            string tableDetail = "";
            for (int i = 0; i < dataset.Tables["InvoiceDetail"].Rows.Count; i++)
            {
                // The eight cells follow the eight leaf columns of the header built below: six
                // header cells span two rows and the quantity cell spans two sub-columns, giving 6
                // + 2 = 8. Any cell added or removed here must be matched in the header and in the
                // total row's colspan.
                tableDetail = tableDetail + string.Format(
                "<tr> <td style='text-align: center;'>{0}</td> <td>{1}</td> <td style='text-align: center;'>{2}</td> <td style='text-align: center;'>{3}</td> <td style='text-align: center;'>{4}</td> <td style='text-align: center;'>{5}</td> <td style='text-align: right;'>{6}</td> <td style='text-align: right;'>{7}</td> </tr>"
                , HtmlText(dataset.Tables["InvoiceDetail"].Rows[i]["STT"])
                , HtmlText(dataset.Tables["InvoiceDetail"].Rows[i]["ProductName"])
                , HtmlText(dataset.Tables["InvoiceDetail"].Rows[i]["ProductCode"])
                , HtmlText(dataset.Tables["InvoiceDetail"].Rows[i]["Unit"])
                , HtmlText(dataset.Tables["InvoiceDetail"].Rows[i]["QuantityExport"])
                , HtmlText(dataset.Tables["InvoiceDetail"].Rows[i]["QuantityImport"])
                , HtmlText(dataset.Tables["InvoiceDetail"].Rows[i]["Price"])
                , HtmlText(dataset.Tables["InvoiceDetail"].Rows[i]["TotalAmount"])
                );
            }

            string html;

            // The <style> block applies to the whole slip. The rule ".th_second th, td" also
            // removes the top border from every td, not only those in .th_second rows. The
            // .bg_check rule places img_check at the right of the signature box without repeating
            // it.
            html = "<!DOCTYPE html>" +
                "<html>" +
                    "<head>" +
                        "<meta charset='UTF-8'>" +
                        "<style>" +
                        "i{font-size: 11px;font-weight: normal;}" +
                        "p{font-size: 13px;word-break:break-word;margin: 5px;}" +
                        ".BuyerBody p{margin: 5px;}" +
                        ".Boxleft {border: 1px solid black;border-top:none;border-right:none;width: 35%;vertical-align: top;}" +
                        ".Boxmid {border: 1px solid black;width: 27%;vertical-align: top;}" +
                        ".Boxright {border: 1px solid black;border-top:none;border-left:none;width: 38%;}" +
                        ".Details,.BuyerBody{width: 100%;border-collapse: collapse;}" +
                        "td{vertical-align: top;}" +
                        ".Details>tbody>tr>td,.Details>tfoot>tr>td,th{font-size: 13px;border: 1px solid black;padding-top: 5px;word-break:break-all}" +
                        ".th_second th, td{border-top: none;}" +
                        ".bg_check{background-image: url(" + img_check + ");background-repeat: no-repeat;background-position: right center;}" +
                        "</style>" +
                    "</head>";
            // The page is a fixed 1160px bordered box. Its first table has three 30% cells: the
            // issuer details, the centred title with the invoice date, and the template code,
            // symbol and invoice number.
            html = html + "<body style='font-family: Arial, Helvetica, sans-serif;'>" +
            "<div style='width: 1160px;margin: 0 auto;border:1px solid black; padding: 15px;'>" +
            "<table style='width: 100%;border-collapse: collapse;'> " +
                        "<tr>" +
                            "<td style='border: none;width: 30%;vertical-align: top; padding-left: 30px;'>" +
                                "<p><b>" + companyname + "</b></p>" +
                                "<p>Mã số thuế :   " + companytaxcode + "</p>" +
                                "<p>Địa chỉ :  " + companyaddress + "</p>" +
                                "<p>Điện thoại :  " + companyphonenumber + "</p>" +
                                "<p>Số tài khoản :  " + companyacc + "</p> " +
                             "</td>" +
                            "<td style='border: none;width: 30%;vertical-align: top;'>" +
                                "<div style='text-align: center;'>" +
                                    "<h3 style='margin-bottom: 0px;font-size: 20px'> PHIẾU XUẤT KHO <br>KIÊM VẬN CHUYỂN NỘI BỘ</h3>" +
                                    "<p>" + invoiceDate + "</p>" +
                                 "</div>" +
                            "</td>" +
                            "<td style='border: none;width: 30%;vertical-align: top;'>" +
                                "<div > " +
                                    "<p>Mẫu số : <b>" + companyphoufnect + "</b></p> " +
                                    "<p > Ký hiệu :  <b>" + companysumpol + "</b> </p>" +
                                    "<p > Số : <b>" + numberinvocie + "</b></p>" +
                                "</div>" +
                            "</td>" +
                        "</tr>" +
                    "</table>";
            // Writes the transfer order fields (number, date, issuing department, subject), then
            // the transporter, contract, means of transport and warehouses. Each group is its own
            // full-width table, so each row sets its column widths on its own.
            html = html + "<!-- Body -->" +
                    "<table class='BuyerBody' style='margin-top: 40px;'>" +
                        "<tbody>" +
                            "<tr>" +
                                "<td style='width: 30%'>" +
                                    "<p>Căn cứ lệnh điều động số : " + commandno + "</p>" +
                                "</td>" +
                                "<td style='width: 30%'>" +
                                    "<p>ngày : " + commanddate + "</p>" +
                                "</td>" +
                                "<td style='width: 30%'>" +
                                    "<p>của : " + commanddepartments + "</p>" +
                                "</td>" +
                            "</tr>" +
                        "</tbody>" +
                    "</table>" +
                    "<table class='BuyerBody'>" +
                        "<tbody>" +
                            "<tr>" +
                                "<td>" +
                                    "<p>Về việc : " + commandabout + "</p>" +
                                "</td>" +
                            "</tr>" +
                        "</tbody>" +
                    "</table>" +
                    "<table class='BuyerBody'>" +
                        "<tbody>" +
                            "<tr>" +
                                "<td style='width: 50%;'>" +
                                    "<p>Họ tên người vận chuyển : " + transportername + "</p>" +
                                "</td> " +
                                "<td style='width: 50%;'>" +
                                    "<p>Hợp đồng số : " + contractno + "</p>" +
                                "</td>" +
                            "</tr>" +
                        "</tbody>" +
                    "</table>" +
                    "<table class='BuyerBody'>" +
                        "<tbody>" +
                            "<tr>" +
                                "<td>" +
                                    "<p>Phương tiên vận chuyển : " + toolsdriven + "</p>" +
                                "</td>" +
                            "</tr>" +
                        "</tbody>" +
                    "</table> " +
                    "<table class='BuyerBody'>" +
                        "<tbody> " +
                            "<tr>" +
                                "<td style='width: 50%;'>" +
                                    "<p>Xuất tại kho : " + outputstorage + "</p> " +
                                "</td>" +
                                "<td style='width: 50%;'>" +
                                    "<p>Nguồn : " + importstorage + "</p>" +
                                "</td>" +
                            "</tr>" +
                        "</tbody>" +
                    "</table>" +
                    "<table class='BuyerBody'>" +
                        "<tbody>" +
                            "<tr>" +
                                "<td>" +
                                    "<p>Nhập tại kho : " + exportstorage + "</p>" +
                                "</td>" +
                            "</tr>" +
                        "</tbody>" +
                    "</table> ";

            // The detail table uses a two-row header in which only "Số lượng" spans the exported
            // and imported quantity columns. The total row uses colspan 7 plus one value cell,
            // which matches the eight-column body. The total is printed from TotalAmount as stored
            // and is not summed from the detail rows.
            html = html + "<!-- Details -->" +
                    "<table class='Details' style='border-collapse: collapse;'  >" +
                        "<thead>" +
                            "<tr>" +
                                "<th rowspan='2' width='40px' style='border-bottom:none;'>STT</th>" +
                                "<th rowspan='2' width='400px' style='border-bottom:none;'>Tên nhãn hiệu, quy cách,<br>" +
                                    "phẩm chất vật tư<br> " +
                                    "(sản phẩm, hàng hóa)" +
                                "</th>" +
                                "<th rowspan='2' width='100px' style='border-bottom:none;'>Mã số</th>" +
                                "<th rowspan='2' width='80px' style='border-bottom:none;'>Đơn vị tính</th>" +
                                "<th colspan='2' width='' style='border-bottom:none;'>Số lượng</th>" +
                                "<th rowspan='2' width='120px' style='border-bottom:none;'>Đơn giá</th>" +
                                "<th rowspan='2' width='180px' style='border-bottom:none;'>Thành tiền</th>" +
                            "</tr>" +
                            "<tr>" +
                                "<th  width='100px'>Thực xuất</th>" +
                                "<th  width='100px'>Thực nhập</th>" +
                            "</tr>" +
                        "</thead>" +
                        "<tbody>" +
                        "<!-- body details -->" +
                            "" + tableDetail + "" +
                            "<tr>" +
                                "<td colspan='7' style='padding:8px;text-align: right;'>Tổng cộng :</td>" +
                                "<td style='text-align: right;'>" + totalsum + "</td>" +
                            "</tr>" +
                        "</tbody>" +
                        "</table>";

            // The signature area has four equal 25% columns, each with a role title and a "sign
            // and write full name" line. Only the fourth column gets the red bg_check box, holding
            // CompanySign and the invoice date; the other three stay empty for hand signatures.
            html = html + "<!-- Signal -->" +
                    "<table style='width: 100%;margin-top:30px;'>" +
                        "<tr>" +
                            "<td style='width: 25%;'>" +
                                "<p style='text-align: center;'><b>Thủ kho nhập</b>  </p>" +
                            "</td>" +
                            "<td style='width: 25%;'>" +
                                "<p style='text-align: center;'><b>Người vận chuyển</b>  </p>" +
                             "</td>" +
                            "<td style='width: 25%;'>" +
                                "<p style='text-align: center;'><b>Thủ kho xuất</b>  </p>" +
                            "</td>" +
                            "<td style='width: 25%;'>" +
                                "<p style='text-align: center;'><b>Người lập</b>  </p>" +
                            "</td>" +
                        "</tr>" +
                        "<tr>" +
                            "<td style='width: 25%;'>" +
                                "<p style='text-align: center;font-style: italic;margin: 0px;'><b>(Ký, ghi rõ họ tên)</b>  </p>" +
                            "</td>" +
                            "<td style='width: 25%;'>" +
                                "<p style='text-align: center;font-style: italic;margin: 0px;'><b>(Ký, ghi rõ họ tên)</b>  </p>" +
                            "</td>" +
                            "<td style='width: 25%;'>" +
                                "<p style='text-align: center;font-style: italic;margin: 0px;'><b>(Ký, ghi rõ họ tên)</b>  </p>" +
                            "</td>" +
                            "<td style='width: 25%;'>" +
                                "<p style='text-align: center;font-style: italic;margin: 0px;'><b>(Ký, ghi rõ họ tên)</b>  </p>" +
                            "</td>" +
                        "</tr>" +
                        "<tr> " +
                            "<td style='width: 25%;'>" +
                            "</td>" +
                            "<td style='width: 25%;'>" +
                            "</td>" +
                            "<td style='width: 25%;'> " +
                            "</td>" +
                            "<td style='width: 25%;height:100%'>" +
                                "<div class='bg_check' style='border: 1px solid red; padding: 5px;color: red;'>" +
                                "<p style='margin:18px'>" + companysign + "</p> " +
                                 "<p style='margin:18px'>Ký " + invoiceDate + "</p>" +
                                "</div>" +
                            "</td>" +
                        "</tr>" +
                    "</table>";
            // Prints IvoiceCode, StatusInvoice and IsConvert as three centred lines under the
            // signatures, exactly as they are stored.
            html = html + " <!-- Status Invoice  -->" +
                    "<div style='text-align: center;'><p>" + ivoiceCode + "</p></div> " +
                    "<div style='text-align: center;'><p>" + statusInvoice + "</p></div> " +
                    "<div style='text-align: center;'><p>" + IsConvert + "</p></div>";
            // Adds the fixed provider footer and closes the 1160px container, the body and the
            // html element.
            html = html +
                     "<!-- footer -->" +
                    "<div style='clear: both; font-size: 11px; font-style: italic; text-align: center; border-top: 1px dashed #000; width: 100%;'>Cung cấp giải pháp hóa đơn điện tử: Công ty cổ phần Hóa Đơn Mẫu, MST:0000000000, website:https://einvoice.example, hotline: 1900 0000 - 1900 0000</div>" +
                "</div>" +
            "</body>" +
            "</html>";
            return html;
        }
        /// <summary>
        /// Returns a complete bilingual (Vietnamese/English) HTML page for a VAT sale invoice. It
        /// reads tables "CusivoiceTempt", "Ivoice" and "IvoiceDetail", using row 0 of the first
        /// two. When buyer is true, the buyer's signature cell shows a signed-by box; otherwise
        /// that cell is left empty. The method changes the caller's DataSet, because it may add
        /// columns first.
        /// </summary>
        string TaoMauSell(DataSet dataset, bool buyer)
        {

            // Makes sure AccBank and PaymentTerm exist before any row is indexed by those names,
            // so a DataSet without them still renders, with blank values, instead of throwing
            // ArgumentException. Other columns such as Ivoice.AccBank and Ivoice.Bank get no such
            // guard and must already be present.
            ContainColumn("AccBank", dataset.Tables["CusivoiceTempt"]);
            ContainColumn("PaymentTerm", dataset.Tables["Ivoice"]);


            // Each detail row becomes six cells: number, name, unit, quantity, price and amount.
            // These must stay in step with the six header columns below.
            string tableDetail = "";
            for (int i = 0; i < dataset.Tables["IvoiceDetail"].Rows.Count; i++)
            {
                    tableDetail = tableDetail + string.Format("<tr><td style='text-align: center;'>{0}</td><td><div>{1}</div></td><td style='text-align: center;'>{2}</td><td style='text-align: center;'>{3}</td><td style='text-align: right;'>{4}</td><td style='text-align: right;'>{5}</td></tr>"
                    , HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["STT"])
                    , HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["ProductName"])
                    , HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Unit"])
                    , HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Number"])
                    , HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Price"])
                    , HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["TotalMoney"]));
            }
            // The buyer's account line joins AccBank and Bank with a space before encoding. If
            // both are empty, the result is a single space.
            var bank = HtmlText(dataset.Tables["Ivoice"].Rows[0]["AccBank"] + " " + dataset.Tables["Ivoice"].Rows[0]["Bank"]);
            // The buyer's company name from the invoice row doubles as the name in the buyer's
            // signed-by box.
            string signName = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyName"]);
            var signDate = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DateofSign"]);
            string companysign = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["CompanySign"]);
            string invoiceDate = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DateofInvoice"]);
            var totalMoney = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TotalAmount"]);
            var totalMoneyText = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TextTotalMoney"]);
            var exchange = HtmlText(dataset.Tables["Ivoice"].Rows[0]["ExchangeRate"]);
            var ivoiceCode = HtmlText(dataset.Tables["Ivoice"].Rows[0]["IvoiceCode"]);
            var statusInvoice = HtmlText(dataset.Tables["Ivoice"].Rows[0]["StatusInvoice"]);
            var IsConvert = HtmlText(dataset.Tables["Ivoice"].Rows[0]["IsConvert"]);
            // sign stays empty unless buyer is true. This is the only place where the buyer flag
            // changes the output.
            string sign = "";
            if (buyer)
            {
                sign = "<div class='bg_check' style = 'border: 1px solid red; padding: 5px;color: red;' ><p > ký bởi: " + signName + " </p ><p > " + signDate + " </p ></div >";
            }

            string html;

            // Uses 15px text and a narrower style set than the transfer slip, but the same
            // img_check background rule for the signature boxes.
            html = "<!DOCTYPE html> " +
                    "<html>" +
                        "<head>" +
                        "<meta charset='UTF-8'> " +
                        "<style> i{font-size: 13px;font-weight: normal;} p{font-size: 15px;}" +
                        ".Details>tbody>tr>td,.Details>tfoot>tr>td,th{font-size: 15px;border: 1px solid black;padding-top: 5px;}" +
                        ".th_second th, td{border-top: none;}" +
                        ".bg_check{background-image: url(" + img_check + ");background-repeat: no-repeat;background-position: right center;}" +
                        "</style>" +
                    " </head>";
            // The page is an 827px bordered box with three header cells of 20%, 45% and 25%. The
            // first cell is only a spacer. Table lookup by name is case-insensitive when no
            // case-sensitive match exists, so "ivoice" here finds the "Ivoice" table.
            html = html + "<body style='font-family: Arial, Helvetica, sans-serif;'> <div style='width: 827px;margin: 0 auto; border:1px solid black; padding-right: 18px;padding-top:20px;'>" +
                        "<table> " +
                        "<tr> " +
                        "<td style='border: none;width: 20%;' > " +
                        "<div style='text-align: right;padding-top: 10px;'> </div> " +
                        "</td>" +
                        "<td style='border: none;width: 45%;'>" +
                        "<div style='text-align: center;'> " +
                        "<h3 style='margin-bottom: 0px;font-size: 20px'> HÓA ĐƠN GIÁ TRỊ GIA TĂNG</h3><h3 style='margin: 0px;font-size: 20px'><i>(VAT INVOICE)</i></h3>" +
                        "<p>" + HtmlText(dataset.Tables["ivoice"].Rows[0]["DateofInvoice"]) +
                         "</p> " +
                        "</div>" +
                        "</td>" +
                        "<td style='border: none;width: 25%;'>" +
                        "<div > " +
                        "<p>Mẫu số <i>(Form)</i>: <b>" + HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["TemptCode"]) +
                         "</b></p> " +
                        "<p > Ký hiệu <i>(Serial)</i>:  <b>" + HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Symbol"]) +
                         "</b> </p>" +
                        "<p > Số <i>(No)</i>: <b>" + HtmlText(dataset.Tables["Ivoice"].Rows[0]["InvoiceNumber"]) +
                         "</b></p>" +
                        "</div> " +
                        "</td> " +
                        "</tr>" +
                        "</table>";

            // The seller block is filled from the template row and the buyer block from the
            // invoice row. The {n} placeholders map to the arguments in order, so {5} is
            // ContractName, which is printed as the buyer's name, and {9} is the combined bank
            // string.
            html = html +
                        "<div style='margin-top: 80px; margin-left: 20px;'> <div>" +
                        string.Format("<p>Đơn vị bán hàng <i>(Seller's name)</i>: {0}</p><p>Mã số thuế <i>(Tax code)</i>: {1}</p><p>Địa chỉ <i>(Address)</i>: {2}</p><p>Điện thoại <i>(Tel) </i>: {3}</p><p>Số tài khoản <i>(A/c No.)</i>: {4}</p><hr></div> <div><p>Họ tên người mua hàng <i>(Buyer's name)</i>: {5}</p><p>Tên đơn vị <i>(Company)</i>: {6}</p><p>Mã số thuế <i>(Tax code)</i>: {7}</p><p>Địa chỉ <i>(Address) </i>: {8}</p><p>Số tài khoản <i>(A/c No.)</i>: {9}</p><p>Hình thức thanh toán <i>(Payment method)</i>: {10}</p></div>"
                        , HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["CompanyName"])
                        , HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Taxcode"])
                        , HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Address"])
                        , HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["PhoneNumber"])
                        , HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["AccBank"])
                        , HtmlText(dataset.Tables["Ivoice"].Rows[0]["ContractName"])
                        , HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyName"])
                        , HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyTaxcode"])
                        , HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyAdd"])
                        , bank
                        , HtmlText(dataset.Tables["Ivoice"].Rows[0]["PaymentTerm"]));


            // The second header row labels the columns 1 to 6 and shows "6 = 4x5", but the amount
            // column prints TotalMoney as stored rather than computing quantity times price. The
            // exchange row that follows puts the exchange rate in the description column only.
            html = html +
                        "<!-- Details --><div >" +
                                "<table class='Details' style='border-collapse: collapse;'  >" +
                                "<thead>" +
                                "<tr>" +
                                "<th  width='40px'>STT<br><i>(No.)</i></th>" +
                                "<th  width='330px'>Tên hàng hóa, dịch vụ<br><i>(Description)</i></th>" +
                                "<th  width='110px'>Đơn vị tính<br><i>(Unit)</i></th>" +
                                "<th  width='85px'>Số lượng<br><i>(Quantity)</i></th>" +
                                "<th  width='110px'>Đơn giá<br><i>(Unit Price)</i></th>" +
                                "<th  width='150px'>Thành tiền<br><i>(Amount)</i></th>" +
                                 "</tr>" +
                                 "<tr class='th_second'>" +
                                 "<th  width='40px'>1</th>" +
                                 "<th  width='330px'>2</th>" +
                                 "<th  width='110px'>3</th>" +
                                 "<th  width='85px'>4</th>" +
                                 "<th  width='110px'>5</th>" +
                                 "<th  width='110px'>6 = 4x5</th>" +
                                "</tr>" +
                                "</thead>" +
                                 "<tbody> " + tableDetail +
                                 "<!-- Exchange -->" +
                                 "<tr>" +
                                     "<td></td>" +
                                    "<td style='text-align: center;height: 20px;'>" + exchange + "</td>" +
                                    "<td></td>" +
                                    "<td></td>" +
                                    "<td ></td>" +
                                    "<td ></td>" +
                                 "</tr>" +
                                "</tbody> " +
                                "<tfoot> " +
                                "<tr > " +
                                "<td colspan='5' style='padding: 8px;text-align: right;border-right: none;'><label>Cộng tiền hàng <i>(Total amount)</i>:</label></td>" +
                                "<td colspan='1' style='text-align: right'><label  style='width: 100%;'>" + totalMoney + "</label></td>" +
                                "</tr>" +
                                "<tr >" +
                                "<td colspan='5' style='padding: 8px;text-align: right;border-right: none;border-bottom: none;'><label>Tổng cộng tiền thanh toán <i>(Total payment)</i>:</label></td>" +
                                "<td style='text-align: right;border-bottom: none;'>" + totalMoney + "</td>" +
                                "</tr>" +
                                "</tfoot>" +
                                "</table> <table class='Details' style='border-collapse: collapse;width: 100%;'  >" +
                                "<tbody>" +
                                "<tr>" +
                                "<td  style='padding: 8px;border-right: none;width: 35%;'>" +
                                "<label >Số tiền viết bằng chữ <i>(Amount in words)</i>:</label>" +
                                "</td>" +
                                "<td  style=' border-left: none;'>" + totalMoneyText + "</td>" +
                                "</tr>" +
                                "</tbody>" +
                                "</table>";


            // The signature table has a buyer cell (35%), an empty 30% gap and a seller cell
            // (35%). The seller box is always rendered, with CompanySign and the invoice date; the
            // buyer cell holds the optional sign markup.
            html = html +
                "<!-- Signal -->" +
                    "<table style='width: 100%;margin-top:30px;'>" +
                        "<tr>" +
                            "<td style='width: 35%;'>" +
                                "<p style='text-align: center;'><b>Người mua hàng</b>  <i><b>(Buyer)</b></i> </p>" +
                            "</td>" +
                            "<td style='width: 30%;'>" +
                             "</td>" +
                            "<td style='width: 35%;'>" +
                                "<p style='text-align: center;'><b>Người bán hàng</b>  <i><b>(Seller)</b></i></p>" +
                            "</td>" +
                        "</tr>" +
                        "<tr>" +
                            "<td >" +
                            sign +
                            "</td>" +
                            "<td>" +
                            "</td>" +
                            "<td>" +
                                "<div class='bg_check' style='border: 1px solid red; padding: 5px;color: red;'> <p>" + companysign + "</p> <p>Ký " + invoiceDate + "</p></div>" +
                            "</td>" +
                        "</tr>" +
                    "</table>";
            // Same three status lines as on the transfer slip, read from the "Ivoice" row.
            html = html +
                    " <!-- Status Invoice  -->" +
                    "<div style='text-align: center;'><p>" + ivoiceCode + "</p></div> " +
                    "<div style='text-align: center;'><p>" + statusInvoice + "</p></div> " +
                    "<div style='text-align: center;'><p>" + IsConvert + "</p></div>";

            html = html +
                     "<!-- footer -->" +
                    "<div style='clear: both; font-size: 10px; font-style: italic; text-align: center; border-top: 1px dashed #000; width: 100%;'>Cung cấp giải pháp hóa đơn điện tử: Công ty cổ phần Hóa Đơn Mẫu, MST:0000000000, website:https://einvoice.example, hotline: 1900 0000 - 1900 0000</div>" +
                "</div></div> </div></body></html>";
            return html;
        }

        /// <summary>
        /// Converts a cell value to text and HTML-encodes it, so characters such as &lt;, &gt;,
        /// &amp; and quotes in the data cannot break the markup or the single-quoted attributes.
        /// Null and DBNull both become an empty string. For example, "A&amp;B" becomes
        /// "A&amp;amp;B".
        /// </summary>
        private static string HtmlText(object value)
        {
            return System.Net.WebUtility.HtmlEncode(Convert.ToString(value));
        }

        /// <summary>
        /// Adds a column of type string when the table lacks one; existing rows get DBNull in it.
        /// Calling it again for the same column does nothing, so the step is safe to repeat.
        /// </summary>
        private void ContainColumn(string columnName, DataTable table)
        {
            if (!table.Columns.Contains(columnName))
            {
                table.Columns.Add(columnName);
            }
        }
        /// <summary>
        /// Formats a number with grouping and up to three decimals using the current culture. Blank
        /// input and values that round to zero both return an empty string, so 0 and 0.0004 print
        /// as blank. Under a culture with ',' grouping and '.' decimals, 1234.5 prints as
        /// "1,234.5". A null argument throws, because ToString is called on it, and non-numeric
        /// text throws from Convert.ToDecimal.
        /// </summary>
        public static string ToComa(object obj)
        {
            if (obj.ToString().Length == 0)
                return "";
            decimal value = Convert.ToDecimal(obj);
            string result = value.ToString("#,###0.###");
            if (result == "0")
                return "";
            else
                return result;
        }
        /// <summary>
        /// Formats the absolute value of a number for display, so -5 and 5 give the same text.
        /// Without a format it writes '.' as the group separator and ',' as the decimal separator.
        /// With a format it delegates to the Format extension. Any exception, including one from a
        /// null argument or non-numeric text, is swallowed and gives an empty string.
        /// </summary>
        public static string ToComaCover(object obj, string format = "")
        {
            try
            {
                // Blank input prints as "0" here, while ToComa prints it as blank.
                if (obj.ToString().Length == 0)
                    return "0";
                if (string.IsNullOrEmpty(format))
                {
                    decimal value = Convert.ToDecimal(obj);
                    if (value < 0)
                        value = -value;
                    // The pattern keeps up to five decimals and trims trailing zeros. The swap
                    // below relies on the invariant culture writing ',' for grouping and '.' for
                    // decimals. With it, -1234567.5 becomes "1,234,567.5", then
                    // "1.234.567,5".
                    string str = value.ToString("#,###0.#####", System.Globalization.CultureInfo.InvariantCulture);
                    // Splitting on '.' separates the integer part from the decimals. Only the
                    // integer part has its grouping commas turned into dots, and the decimal part
                    // is then joined back with ','. For 1000 the steps are "1,000", then "1.000",
                    // with no decimal part.
                    var components = str.Split('.');
                    if (components.Length > 0)
                    {
                        str = components[0].Replace(",", ".");
                    }
                    for (int i = 0; i < components.Length; i++)
                    {
                        if (i > 0)
                        {
                            str = str + "," + components[i];
                        }
                    }
                    if (str == "0")
                        return "0";
                    else
                        return str;
                }
                else
                {
                    // In the formatted branch, zero returns an empty string, whereas the
                    // unformatted branch returns "0" for zero.
                    decimal value = Convert.ToDecimal(obj);
                    if (value == 0)
                        return "";
                    if (value < 0)
                        value = -value;
                    return value.Format(format);
                }
            }
            catch (Exception) { }
            return "";
        }
        /// <summary>
        /// Returns the value as day/month/four-digit year, or an empty string when ToStr finds it
        /// blank. Text that does not parse still yields a date, because ToDateTime falls back to
        /// the current time. The '/' in the pattern is written as the current culture's date
        /// separator.
        /// </summary>
        public static string ToDD_MM_YYYY(object ob)
        {
            if (ToStr(ob) != "")
                return ToDateTime(ob).ToString("dd/MM/yyyy");
            return "";
        }
        /// <summary>
        /// Returns display text for a value: null or blank gives "", and boolean true and false
        /// (whose text is "True"/"False") become "1" and "0". Every other value is returned as its
        /// Convert.ToString text.
        /// </summary>
        public static string ToStr(object obj)
        {
            if (obj != null && obj.ToString().Length != 0)
            {
                if (Convert.ToString(obj) == "True")
                    return "1";
                if (Convert.ToString(obj) == "False")
                    return "0";
                return Convert.ToString(obj);
            }
            else
                return "";
        }
        /// <summary>
        /// Parses the value's text with the current culture. Null, blank or unparseable input
        /// returns DateTime.Now instead of throwing, so callers cannot tell a missing date from the
        /// present moment.
        /// </summary>
        public static DateTime ToDateTime(object obj)
        {
            if (obj == null || obj.ToString().Length == 0)
                return DateTime.Now;
            try
            {
                return DateTime.Parse(obj.ToString());
            }
            catch (Exception) { }
            return DateTime.Now;
        }
        /// <summary>
        /// Converts a value to Int32, returning 0 for null, blank or failed conversions. Numeric
        /// inputs are rounded by Convert.ToInt32 to the nearest even integer, so 2.5 gives 2 and
        /// 3.5 gives 4. A string such as "12.7" fails to parse and gives 0.
        /// </summary>
        public static Int32 ToInt(object obj)
        {
            if (obj == null || obj.ToString().Length == 0)
                return 0;
            Int32 returnvalue = 0;
            try
            {
                returnvalue = Convert.ToInt32(obj);
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Returns format unchanged when the value is strictly positive, and "" otherwise; for
        /// example, (5, "x") gives "x" and (0, "x") gives "". Null converts to zero, but
        /// non-numeric text throws from Convert.ToDecimal because nothing here catches it.
        /// </summary>
        public string checkMoneycode(object obj, string format = "")
        {
            if (Convert.ToDecimal(obj) > 0)
            {
                return format;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Opens the standard Windows certificate dialog for _cert when the certificate link is
        /// clicked.
        /// </summary>
        private void lblCer_Click(object sender, RoutedEventArgs e)
        {
            X509Certificate2UI.DisplayCertificate(_cert);
        }

        /// <summary>
        /// Builds the window in code. lblCer is wrapped in a Hyperlink so that clicking it runs
        /// lblCer_Click, and that link sits in a header docked to the top. The header must be added
        /// before webBrowser: DockPanel fills its remaining space with the last child, so reversing
        /// the order would stretch the header instead of the browser. Assigning Content replaces
        /// anything the window held before.
        /// </summary>
        public void InitializeComponent()
        {
            lblCer = new TextBlock();
            var certificateLink = new Hyperlink(new InlineUIContainer(lblCer));
            certificateLink.Click += lblCer_Click;
            var header = new TextBlock(certificateLink);
            DockPanel.SetDock(header, Dock.Top);

            webBrowser = new WebBrowser();

            var root = new DockPanel();
            root.Children.Add(header);
            root.Children.Add(webBrowser);
            Content = root;
        }
    }
}
