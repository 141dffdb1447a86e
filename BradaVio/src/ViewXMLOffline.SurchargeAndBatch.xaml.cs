/*
 * Turns an invoice DataSet into one complete, self-contained HTML document string in one of two
 * bilingual Vietnamese/English layouts. The first layout has surcharge and service-charge
 * sections. The second has product-code, batch and expiry columns and a summary by VAT rate. Each
 * method reads header values from the first row of the "Ivoice" table and seller values from the
 * first row of "CusivoiceTempt". It renders one table row per "IvoiceDetail" row, then appends
 * fixed sections in order: head and style, header, parties, details, totals, signatures, status
 * lines and footer. Each data value goes through HtmlText before it enters the markup, and the
 * stylesheet pulls in img_check for the signature-box background.
 */
using System;
using System.Data;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Security.Cryptography.Xml;

/// <summary>
/// Interaction logic for ViewXMLOffline.xaml
/// </summary>
namespace BradaVio
{
    public partial class ViewXMLOffline : Window
    {
        #region BuildStandardInvoiceHtml2
        /// <summary>
        /// Builds the standard layout, a 827px-wide page whose six-column details table is followed
        /// by numbered totals sections 1.3, 1.4, 2 and 3 and a grand total. Only row 0 of "Ivoice"
        /// and "CusivoiceTempt" is read, so extra rows there are ignored. If either table has no
        /// rows, Rows[0] throws IndexOutOfRangeException. If a named table is absent from the
        /// DataSet, the Tables indexer returns null and the first access throws
        /// NullReferenceException. An empty "IvoiceDetail" table is allowed and gives a details
        /// body holding only the exchange-rate row. The buyer flag decides whether the left
        /// signature cell holds a signed-by box.
        /// </summary>
        private string BuildStandardInvoiceHtml2(DataSet dataset, Boolean buyer)
        {
            // The two raw column values are joined with one space before HtmlText sees them,
            // because the " " literal makes the + a string concatenation of the objects' ToString
            // results. For example, AccBank "0123" and Bank "ABC" give "0123 ABC". The result
            // fills placeholder {9}, the buyer's account line, not the seller's, which comes from
            // the template table.
            string acc_bank = HtmlText(dataset.Tables["Ivoice"].Rows[0]["AccBank"] + " " +
                dataset.Tables["Ivoice"].Rows[0]["Bank"]);
            // Othertax and OtherCharges fill rows 1.3.1 and 1.3.2 of the totals footer. Like every
            // amount read here, they are kept as display strings and inserted as they are, so no
            // arithmetic happens in this method.
            string Othertax = HtmlText(dataset.Tables["Ivoice"].Rows[0]["OtherTax"]);
            string OtherCharges = HtmlText(dataset.Tables["Ivoice"].Rows[0]["OtherCharges"]);
            // TotalMoney fills row 1.4, whose label reads "1.1 + 1.2 + 1.3". The method does not
            // add those parts, so the figure shown is whatever the data row holds, even if it
            // disagrees with the rows above it.
            string TotalMoney = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TotalMoney"]);
            // These four values fill section 2. SurchargeFee goes in row 2.1. SurchargeTax is the
            // rate text placed inside the 2.2 label. SurchargeAmountTax is the VAT amount in the
            // last column of row 2.2. SurchargeTotal goes in row 2.3, labelled "2.1 + 2.2".
            string SurchargeFee = HtmlText(dataset.Tables["Ivoice"].Rows[0]["SurchargeFee"]);
            string SurchargeTax = HtmlText(dataset.Tables["Ivoice"].Rows[0]["SurchargeTax"]);
            string SurchargeAmountTax = HtmlText(dataset.Tables["Ivoice"].Rows[0]["SurchargeAmountTax"]);
            string SurchargeTotal = HtmlText(dataset.Tables["Ivoice"].Rows[0]["SurchargeTotal"]);
            // These four values fill section 3 the same way section 2 is filled: charge in row
            // 3.1, rate inside the 3.2 label, VAT amount beside it, and total in row 3.3.
            string ServiceCharge = HtmlText(dataset.Tables["Ivoice"].Rows[0]["ServiceCharge"]);
            string ServiceTax = HtmlText(dataset.Tables["Ivoice"].Rows[0]["ServiceTax"]);
            string ServiceAmountTax = HtmlText(dataset.Tables["Ivoice"].Rows[0]["ServiceAmountTax"]);
            string TotalServiceAmount = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TotalServiceAmount"]);
            // TotalAmount is the grand total, labelled "1.4 + 2.3 + 3.3", and TextTotalMoney is
            // the amount-in-words row that closes the table footer. Neither is computed from the
            // values above.
            string TotalAmount = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TotalAmount"]);
            string TextTotalMoney = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TextTotalMoney"]);

            // The detail rows are built up front so the whole string can be dropped into the tbody
            // before the exchange-rate row. The six cells follow the column order of the header:
            // No., description, unit, quantity, unit price, amount. The second header row numbers
            // these 1 to 6 and marks the last as 6=4x5. Text cells are centred and money cells
            // right-aligned.
            string ivoicedetails = "";
            // This loop runs once per detail row, in table order, so on-screen order follows the
            // DataTable's row order and not the STT values. With zero rows the loop body never
            // runs and ivoicedetails stays empty.
            for (int i = 0; i < dataset.Tables["IvoiceDetail"].Rows.Count; i++)
            {
                // The product name is wrapped in a div, while other cells hold the value directly.
                // Each cell value is read by column name, so a missing column in "IvoiceDetail"
                // throws ArgumentException from the DataRow indexer at this point.
                ivoicedetails += String.Format("<tr>" +
                                    "<td style='text-align: center;'>{0}</td>" +
                                    "<td><div>{1}</div></td>" +
                                    "<td style='text-align: center;'>{2}</td>" +
                                    "<td style='text-align: center;'>{3}</td>" +
                                    "<td style='text-align: right;'>{4}</td>" +
                                    "<td style='text-align: right;'>{5}</td></tr>",
                                    HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["STT"]),
                                    HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["ProductName"]),
                                    HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Unit"]),
                                    HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Quantity"]),
                                    HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Price"]),
                                    HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Amount"]));
            }
            //Signal
            string companyname = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyName"]);
            // date comes from DateofSign and appears only in the buyer box. The seller box uses
            // DateofInvoice instead, through signdate.
            string date = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DateofSign"]);
            // The seller signature text is taken from the template table, not from the invoice
            // row, so it stays the same for all invoices that share a template row.
            string companysign = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["CompanySign"]);
            // The "Ký " prefix is added outside HtmlText, so it reaches the markup as it is. A
            // DateofInvoice value rendered as "01/02/2024" would show as "Ký 01/02/2024" in the
            // seller box.
            string signdate = "Ký " + HtmlText(dataset.Tables["Ivoice"].Rows[0]["DateofInvoice"]);
            //Satus Invoice
            string ivoicecode = HtmlText(dataset.Tables["Ivoice"].Rows[0]["IvoiceCode"]);
            // These three status values are printed as separate centred paragraphs below the
            // signature table, in this order: code, status, conversion flag.
            string statusinvoice = HtmlText(dataset.Tables["Ivoice"].Rows[0]["StatusInvoice"]);
            string isconvert = HtmlText(dataset.Tables["Ivoice"].Rows[0]["IsConvert"]);

            // buyer_sign starts empty so that, when buyer is false, the left signature cell is
            // emitted as an empty td and the two-column signature layout keeps its shape.
            string buyer_sign = "";
            // This is the only place the buyer argument is read in this method.
            if (buyer)
            {
                // The buyer box shows the buyer company from the invoice row and DateofSign. It
                // uses the same bg_check class and red border as the seller box, so both signature
                // boxes look alike.
                buyer_sign = "<div class='bg_check' style = 'border: 1px solid red; padding: 5px;color: red;' >" +
                         "<p > ký bởi: " + companyname + " </p >" +
                         "<p > " + date + " </p >" +
                     "</div >";
            }

            // The head is built first because the body sections below depend on its classes. The
            // .Details rules draw cell borders for tbody and tfoot cells, .th_second drops top
            // borders, and .bg_check places img_check at the right-centre of each signature box.
            // img_check is inserted inside url() without quotes, so its value must be usable as an
            // unquoted CSS URL.
            string style = "<!DOCTYPE html> <html>" +
              "<head> <meta charset='UTF-8'> <style> " +
              "i{font-size: 13px;font-weight: normal;} " +
              "p{font-size: 15px;} " +
              ".Details>tbody>tr>td,.Details>tfoot>tr>td,th" +
              "{font-size: 15px;border: 1px solid black;padding-top: 5px;} " +
              ".th_second th, td{border-top: none;} " +
              ".Details{width: 100%;border-collapse: collapse;} " +
              ".bg_check{background-image: url(" + img_check + ");" +
              "background-repeat: no-repeat;" +
              "background-position: right center;}" +
              "</style> </head>";
            // From here on result only grows by appending, so the order of the following blocks is
            // the order they appear on the page.
            string result = style;
            // Opens the 827px page container and builds a borderless three-cell header with widths
            // 20%, 45% and 25%. The left cell is an empty spacer, the middle holds the title and
            // the invoice date, and the right holds form code, serial and invoice number. The date
            // is read through the table name "ivoice", which DataTableCollection resolves
            // case-insensitively when no exact-case match exists and only one table matches.
            result += "<body style='font-family: Arial, Helvetica, sans-serif;'>" +
                               "<div style='width: 827px;" +
                               "margin: 0 auto; " +
                               "border:1px solid black; " +
                               "padding-right: 18px;padding-top:20px;'>" +
                                  "<table>" +
                                      "<tr>" +
                                         "<td style='border: none;width: 20%;' >" +
                                            "<div style='text-align: right;padding-top: 10px;'>" +
                                            "</div>" +
                                        "</td>" +
                                        "<td style='border: none;width: 45%;'>" +
                                            "<div style='text-align: center;'>" +
                                                "<h3 style='margin-bottom: 0px;font-size: 20px'>" +
                                                    " HÓA ĐƠN GIÁ TRỊ GIA TĂNG</h3>" +
                                                "<h3 style='margin: 0px;font-size: 20px'><i>(VAT INVOICE)" +
                                                    "</i></h3>" +
                                                    "<p>" + HtmlText(dataset.Tables["ivoice"].Rows[0]["DateofInvoice"]) + "</p>" +
                                            "</div>" +
                                        "</td>" +
                                        "<td style='border: none;width: 25%;'>" +
                                            "<div >" +
                                                "<p>Mẫu số <i>(Form)</i>: " +
                                                    "<b>" + HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["TemptCode"]) + "</b></p>" +
                                                "<p > Ký hiệu <i>(Serial)</i>:  " +
                                                    "<b>" + HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Symbol"]) + "</b> " +
                                                "</p>" +
                                                "<p > Số <i>(No)</i>: " +
                                                    "<b>" + HtmlText(dataset.Tables["Ivoice"].Rows[0]["InvoiceNumber"]) + "</b></p>" +
                                            "</div>" +
                                        "</td>" +
                                    "</tr> " +
                                "</table>";
            // Placeholders {0} to {4} are the seller, taken from the template table, and {5} to
            // {10} are the buyer and payment term, taken from the invoice row. Reordering the
            // arguments would move values under the wrong labels without any error. The outer div
            // opened here stays open through the details table.
            result += String.Format(
                        "<div style='margin-top: 80px; margin-left: 20px;'>" +
                        "<div>" +
                        "<p>Đơn vị bán hàng <i>(Seller's name)</i>: {0}</p>" +
                        "<p>Mã số thuế <i>(Tax code)</i>: {1}</p>" +
                        "<p>Địa chỉ <i>(Address)</i>: {2}</p>" +
                        "<p>Điện thoại <i>(Tel) </i>: {3}</p>" +
                        "<p>Số tài khoản <i>(A/c No.)</i>: {4}</p>" +
                        "<hr></div> " +
                        "<div><p>Họ tên người mua hàng <i>(Buyer's name)</i>: {5}</p>" +
                        "<p>Tên đơn vị <i>(Company)</i>: {6}</p>" +
                        "<p>Mã số thuế <i>(Tax code)</i>: {7}</p>" +
                        "<p>Địa chỉ <i>(Address) </i>: {8}</p>" +
                        "<p>Số tài khoản <i>(A/c No.)</i>: {9}</p>" +
                        "<p>Hình thức thanh toán <i>(Payment method)</i>: {10}</p></div>",
                        HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["CompanyName"]),
                        HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Taxcode"]),
                        HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Address"]),
                        HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["PhoneNumber"]),
                        HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["AccBank"]),
                        HtmlText(dataset.Tables["Ivoice"].Rows[0]["ContractName"]),
                        HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyName"]),
                        HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyTaxcode"]),
                        HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyAdd"]),
                        acc_bank,
                        HtmlText(dataset.Tables["Ivoice"].Rows[0]["PaymentTerm"])
                        );
            // Details
            result += @" <!-- Details -->" +
                "<div>" +
                "<table class='Details' " +
                "style='border-collapse: collapse;'>" +
                "<thead>" +
                    "<tr>" +
                        "<th " +
                            "style='border-spacing: 0px;'  " +
                            "width='40px'>STT<br><i>(No.)</i></th>" +
                        "<th  " +
                            "width='330px'>Tên hàng hóa, dịch vụ<br><i>(Description)</i></th>" +
                        "<th  " +
                            "width='110px'>Đơn vị tính<br><i>(Unit)</i></th>" +
                        "<th  " +
                            "width='85px'>Số lượng<br><i>(Quantity)</i></th>" +
                        "<th  " +
                            "width='110px'>Đơn giá<br><i>(Unit Price)</i></th>" +
                        "<th  " +
                            "width='150px'>Thành tiền<br><i>(Amount)</i></th>" +
                    "</tr>"+
                "<tr class='th_second'>" +
                   "<th  " +
                       "width='40px'>1</th>" +
                   "<th  " +
                       "width='330px'>2</th>" +
                   "<th  " +
                       "width='110px'>3</th>" +
                   "<th  " +
                       "width='85px'>4</th>" +
                   "<th  " +
                       "width='110px'>5</th>" +
                   "<th  " +
                       "width='150px'>6=4x5</th>" +
                 "</tr>" +
             "</thead>" +
             "<tbody>" +
            ivoicedetails +
            "<!-- Exchange -->" +
             "<tr>" +
            "<td></td>" +
            "<td style='text-align: center;height: 20px;'>" +
                HtmlText(dataset.Tables["Ivoice"].Rows[0]["ExchangeRate"]) +
            "</td>" +
            "<td></td>" +
            "<td></td>" +
            "<td></td>" +
            "<td></td>" +
             "</tr>" +
             "</tbody>" +
             "<tfoot>" +
             "<tr style='border-top: 1px solid #000; " +
                 "border-bottom: 1px solid #000; " +
                 "border-right: none; background-color: #0001'>" +
                 "<td colspan='5' style='padding: 8px;text-align: right;'>" +
                     "<label>Cộng tiền hàng<i>(Total)</i>: </label>" +
                 "</td>" +
                 "<td colspan='1' style='text-align: right'>" +
                     "<label  style='width: 100%;'>" +
                         HtmlText(dataset.Tables["Ivoice"].Rows[0]["TotalMoneyNoTax"]) +
                     "</label>" +
                 "</td>" +
             "</tr>" +

             "<tr style='border-bottom: 1px solid #000; background-color: #0001'>" +

                "<td colspan='2' style='padding: 5px 0 5px 8px;border-right: none;'>" +
                    "<label  style='display: block; float: left'>" +
                        "Thuế suất GTGT <i>(VAT rate)</i>: " +
                        HtmlText(dataset.Tables["Ivoice"].Rows[0]["Tax"]) +
                    "</label>" +
                "</td>" +
                "<td colspan='3' style='text-align: right;border-left: none;padding: 8px'>" +
                    "<label>Tiền thuế GTGT <i>(VAT amount)</i>: </label>" +
                "</td>" +
                "<td style='text-align: right'>" +
                    "<label  style='width: 100%;'>" +
                        HtmlText(dataset.Tables["Ivoice"].Rows[0]["MoneyTax"]) +
                    "</label>" +
                "</td>" +
            "</tr>";
            //1.3
            result += "<!-- OtherTax header -->" +
            "<tr >" +
                "<td colspan='6' style='padding: 5px 0 5px 20px;'>" +
                    "<label>1.3. Thuế phí khác <i>(Other Tax Charge)</i> </label>" +
                "</td>" +
            "</tr>" +
            " <!-- OtherTax -->" +
              "<tr >" +
                "<td colspan='2' style='padding: 5px 0 5px 50px;border-right: none'>" +
                    "<label>1.3.1 - Thuế khác <i>(Other taxes)</i>: </label>" +
                "</td>" +
                "<td colspan='4' style='text-align: right;border-left: none'>" +
                    Othertax +
                "</td> " +
              "</tr>" +
              "<tr>" +
                "<td colspan='2' style='padding: 5px 0 5px 50px;border-right: none'>" +
                    "<label>1.3.2 - Phí khác <i>(Other Charges)</i>: </label>" +
                "</td>" +
                "<td colspan='4' style='text-align: right;border-left: none'>" +
                    OtherCharges +
                "</td> " +
              "</tr>" +
            " <!-- OtherTax --> " +
            "<tr >" +
                "<td colspan='2' style='padding: 5px 0 5px 20px;border-right: none'>" +
                    "<label><b>1.4 Tổng tiền vé (1.1 + 1.2 + 1.3) :</b> </label>" +
                "</td>" +
                "<td colspan='4' style='text-align: right;border-left: none;border-bottom: none'>" +
                    TotalMoney +
                "</td>" +
            "</tr>";
            // 2.0 
            result += "<!-- 2.0 --> " +
           "<tr >" +
               "<td colspan='6' style='padding: 5px 0 5px 20px;'>" +
                   "<label><b>2. Phụ thu <i><b>(Surcharge fee)</b></i>:</b> </label>" +
               "</td> " +
           "</tr> " +
           "<tr >" +
               "<td colspan='2' style='padding: 5px 0 5px 50px;border-right: none'>" +
                   "<label>2.1 Phụ thu <i>(Surcharge fee)</i>: </label>" +
               "</td>" +
               "<td colspan='4' style='text-align: right;border-left: none'>" + SurchargeFee + "</td>" +
           "</tr>" +
           "<tr >" +
               "<td colspan='2' style='padding: 5px 0 5px 50px;border-right: none'>" +
                   "<label>2.2 Thuế GTGT <i>(VAT rate)</i>: " +
                       SurchargeTax + " </label>" +
               "</td>" +
               "<td colspan='3' " +
                   "style='padding: 5px 0 5px 5px;" +
                   "border-left: none;" +
                   "border-right: none;" +
                   "text-align: right'>" +
                   "<label>Tiền thuế GTGT <i>(VAT Amount)</i>: </label>" +
               "</td>" +
               "<td colspan='1' " +
                   "style='text-align: right;" +
                   "border-left: none;'>" +
                   SurchargeAmountTax +
               "</td>" +
           "</tr> " +

           "<tr>" +
               "<td colspan='2' style='padding: 5px 0 5px 50px;border-right: none'>" +
                   "<label><b>2.3 Tổng tiền phụ thu (2.1 + 2.2) :</b> </label>" +
               "</td>" +
               "<td colspan='4' style='text-align: right;border-left: none'>" + SurchargeTotal + "</td>" +
             "</tr>";
            //3.0
            result += "<!-- 3.0 --> " +
           "<tr >" +
               "<td colspan='6' style='padding: 5px 0 5px 20px;'>" +
                   "<label><b>3. Phí xuất vé <i><b>(Service Charge)</b></i>:</b> </label>" +
               "</td> " +
           "</tr>" +
           "<tr>" +
               "<td colspan='2' style='padding: 5px 0 5px 50px;border-right: none'>" +
                   "<label>3.1 Phí xuất vé " +
                       "<i>(Service Charge)</i>: </label>" +
               "</td>" +
               "<td colspan='4' style='text-align: right;border-left: none'>" +
                   ServiceCharge +
               "</td>" +
           "</tr>" +
           "<tr >" +
               "<td colspan='2' style='padding: 5px 0 5px 50px;border-right: none'>" +
                   "<label>3.2 Thuế GTGT <i>(VAT rate)</i>: " +
                       ServiceTax + " </label>" +
               "</td>" +
               "<td colspan='3' style='padding: 5px 0 5px 5px;" +
                   "border-left: none;" +
                   "border-right: none;" +
                   "text-align: right'>" +
                   "<label>Tiền thuế GTGT <i>(VAT Amount)</i>: </label>" +
               "</td>" +
               "<td colspan='1' " +
                   "style='text-align: right;" +
                   "border-left: none;'>" +
                       ServiceAmountTax +
               "</td> " +
           "</tr>" +

           "<tr>" +
               "<td colspan='3' style='padding: 5px 0 5px 50px;border-right: none'>" +
                   "<label><b>3.3 Tổng tiền phí xuất vé " +
                       "(3.1 + 3.2) :</b> </label>" +
               "</td>" +
               "<td colspan='3' style='text-align: right;border-left: none'>" +
                   TotalServiceAmount +
               "</td>" +
           "</tr>" +
           "<tr>" +
               "<td colspan='4' style='padding: 5px 0 5px 50px;border-right: none'>" +
                   "<label><b>Tổng số tiền thanh toán " +
                       "<i><b>(Equivalent amount paid)</b></i> " +
                       "(1.4 + 2.3 + 3.3):</b> </label>" +
               "</td>" +
               "<td colspan='2' style='text-align: right;border-left: none'>" +
                   TotalAmount +
               "</td>" +
           "</tr>" +
           "<tr >" +
               "<td colspan='2' style='padding: 8px;border-right: none;'>" +
                   "<label >Số tiền viết bằng chữ <i>(Amount in words)</i>:</label>" +
               "</td>" +
               "<td colspan='4'style='border-left: none;'>" +
                   TextTotalMoney +
               "</td>" +
             "</tr> " +
             "</tfoot>" +
           "</table> ";

            // The signature table uses widths of 35%, 30% and 35%, with the middle cell as a gap.
            // The buyer cell holds buyer_sign, which is empty unless buyer was true. The seller
            // cell always holds a bordered box with companysign and signdate, whether or not the
            // buyer signed.
            result += "<!-- Signal -->" +
                    "<table style='width: 100%;margin-top:30px;'>" +
                       "<tr>" +
                            "<td style='width: 35%;'>" +
                                "<p style='text-align: center;'>" +
                                    "<b>Người mua hàng</b> " +
                                    "<i><b>(Buyer)</b></i>" +
                                "</p>" +
                            "</td>" +
                            "<td style='width: 30%;'></td>" +
                            "<td style='width: 35%;'>" +
                                "<p style='text-align: center;'>" +
                                    "<b>Người bán hàng</b> " +
                                    "<i><b>(Seller)</b></i>" +
                                "</p>" +
                            "</td>" +
                        "</tr>" +
                        "<tr>" +
                            "<td >" + buyer_sign +
                            "</td>" +
                           "<td></td>" +
                           "<td>" +
                               "<div class='bg_check' " +
                                   "style='border: 1px solid red; padding: 5px;color: red;'>" +
                                    "<p>" + companysign + "</p>" +
                                    "<p>" + signdate + "</p>" +
                               "</div>" +
                           "</td>" +
                       "</tr>" +

            "</table>";

            // The status block sits after the signatures and before the footer. Each value gets
            // its own centred div, so an empty value still leaves an empty paragraph in place.
            result += "<!-- Status Invoice  --> " +
                "<div style='text-align: center;'>" +
                    "<p>" + ivoicecode + "</p>" +
                "</div> " +

                "<div style='text-align: center;'>" +
                    "<p>" + statusinvoice + "</p>" +
                "</div> " +

                "<div style='text-align: center;'>" +
                    "<p>" + isconvert + "</p>" +
                "</div>";

            // The footer is fixed provider text. The three closing div tags after it close, in
            // order, the details div, the parties div from the String.Format block and the 827px
            // page container, before the body and html tags end the document.
            result += "<!-- footer -->" +
                "<div style='clear: both; " +
                       "font-size: 11px; " +
                    "font-style: italic; " +
                    "text-align: center; " +
                    "border-top: 1px dashed #000; " +
                    "width: 100%;'>Cung cấp giải pháp hóa đơn điện tử: " +
                        "Công ty cổ phần Hóa Đơn Mẫu, MST:0000000000, " +
                        "website:https://invoice-portal.example, hotline: 19000000 - 19000000" +
                    "</div>" +
            "</div></div> " +
            "</div>" +
            "</body></html>";
            // The caller receives the finished document as one string. Nothing is written to disk
            // or shown by this method.
            return result;
        }
        #endregion

        #region BuildBatchInvoiceHtml
        /// <summary>
        /// Builds the batch layout, a 1160px page with a seller header, a seven-row buyer grid, a
        /// twelve-column details table and a summary table by VAT rate. It has the same row-0
        /// reading and table preconditions as the standard layout. "IvoiceDetail" must also carry
        /// ProductCode, BatchNo, ExpiryDate, Tax, DetailVatAmount and DetailTotalAmount, because
        /// the loop reads each of them by name. The buyer flag again only fills the left signature
        /// cell.
        /// </summary>
        private string BuildBatchInvoiceHtml(DataSet dataset, Boolean buyer)
        {
            // These seller and form values all come from row 0 of the template table and fill the
            // top header. The invoice number is the only value in the group that comes from the
            // invoice row.
            string tencty = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["CompanyName"]);
            string mst = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Taxcode"]);
            string dc_tencty = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Address"]);
            string dt_tencty = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["PhoneNumber"]);
            string sotk_tencty = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["AccBank"]);
            string mau_hd = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["TemptCode"]);
            string kyhieu_hd = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Symbol"]);
            string num_hd = HtmlText(dataset.Tables["Ivoice"].Rows[0]["InvoiceNumber"]);

            // These buyer and payment values come from row 0 of the invoice row and feed the
            // BuyerBody grid. Each is placed in a fixed cell, so the grid's shape does not change
            // when a value is empty.
            string tenngmua = HtmlText(dataset.Tables["Ivoice"].Rows[0]["ContractName"]);
            string diachigiaohang = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DeliveryAdd"]);
            string makhachhang = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CustomerCode"]);
            string tencongty = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyName"]);
            string ponumber = HtmlText(dataset.Tables["Ivoice"].Rows[0]["PONo"]);
            string sysnote = HtmlText(dataset.Tables["Ivoice"].Rows[0]["SystemNo"]);
            string diachi = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyAdd"]);
            // Duedate, PaymentTerm and MoneyCode fill rows four to six of the grid's right column.
            // ExchangeRate fills its seventh row, beside the buyer tax code.
            string duedate = HtmlText(dataset.Tables["Ivoice"].Rows[0]["Duedate"]);
            string hinhthuctt = HtmlText(dataset.Tables["Ivoice"].Rows[0]["PaymentTerm"]);
            string moneycode = HtmlText(dataset.Tables["Ivoice"].Rows[0]["MoneyCode"]);
            string mst1 = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyTaxcode"]);
            string exchangerate = HtmlText(dataset.Tables["Ivoice"].Rows[0]["ExchangeRate"]);
            // The non-VAT pair fills the first data row of the summary. Its tax column is the
            // literal "-", so no tax value is read for this group.
            string amountno_notax = HtmlText(dataset.Tables["Ivoice"].Rows[0]["AmountNoTax"]);
            string amountno = HtmlText(dataset.Tables["Ivoice"].Rows[0]["AmountNo"]);
            // The 0% group also shows a literal "-" for tax, so only the before-tax and payment
            // amounts are read for it.
            string amountno_notax0 = HtmlText(dataset.Tables["Ivoice"].Rows[0]["AmountNoTax0"]);
            string amount0 = HtmlText(dataset.Tables["Ivoice"].Rows[0]["Amount0"]);
            // The 5% and 10% groups each read three values: before tax, tax and payment. The rate
            // labels "5%" and "10%" are literals in the markup, not data.
            string amountno_notax5 = HtmlText(dataset.Tables["Ivoice"].Rows[0]["AmountNoTax5"]);
            string amounttax5 = HtmlText(dataset.Tables["Ivoice"].Rows[0]["AmountTax5"]);
            string amount5 = HtmlText(dataset.Tables["Ivoice"].Rows[0]["Amount5"]);
            string amountno_notax10 = HtmlText(dataset.Tables["Ivoice"].Rows[0]["AmountNoTax10"]);
            string amounttax10 = HtmlText(dataset.Tables["Ivoice"].Rows[0]["AmountTax10"]);
            string amount10 = HtmlText(dataset.Tables["Ivoice"].Rows[0]["Amount10"]);
            // These four values fill the final summary row and the amount-in-words table. They are
            // displayed as given and are not checked against the per-rate rows above.
            string totalmoneyno_tax = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TotalMoneyNoTax"]);
            string moneytax = HtmlText(dataset.Tables["Ivoice"].Rows[0]["MoneyTax"]);
            string totalmoney = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TotalMoney"]);
            string texttotalmoney = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TextTotalMoney"]);
            // companyname and date feed the buyer box, while companysign and signdate feed the
            // seller box.
            string companyname = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyName"]);
            string date = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DateofSign"]);
            string companysign = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["CompanySign"]);
            // signdate has no "Ký " prefix here because it is also shown bare under the title. The
            // prefix is added only in the seller box. For a DateofInvoice rendered as
            // "01/02/2024", the title shows "01/02/2024" and the seller box shows "Ký 01/02/2024".
            string signdate = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DateofInvoice"]);
            //Satus Invoice
            string ivoicecode = HtmlText(dataset.Tables["Ivoice"].Rows[0]["IvoiceCode"]);
            // These three status values end up as centred paragraphs below the signatures, in this
            // order.
            string statusinvoice = HtmlText(dataset.Tables["Ivoice"].Rows[0]["StatusInvoice"]);
            string isconvert = HtmlText(dataset.Tables["Ivoice"].Rows[0]["IsConvert"]);
            // buyer_sign stays empty when buyer is false, which leaves the left signature cell as
            // an empty td.
            string buyer_sign = "";
            if (buyer)
            {
                // This box has the same markup as the buyer box in the standard layout: buyer
                // company and DateofSign inside the bg_check-styled red border.
                buyer_sign = "<div class='bg_check' style = 'border: 1px solid red; padding: 5px;color: red;' >" +
                         "<p > ký bởi: " + companyname + " </p >" +
                         "<p > " + date + " </p >" +
                     "</div >";
            }
            // This call runs on the details table before the loop below reads STT from every row
            // by name. DataRow's string indexer throws ArgumentException for a column the table
            // lacks.
            ContainColumn("STT", dataset.Tables["IvoiceDetail"]);

            // The rows are collected first so they can be inserted whole into the details tbody.
            string ivoicedetails = "";
            // This loop runs once per detail row, in DataTable order, and gives an empty string
            // when there are none.
            for (int i = 0; i < dataset.Tables["IvoiceDetail"].Rows.Count; i++)
            {
                // The twelve cells follow the twelve header columns in order: No., product code,
                // name, batch, expiry, unit, quantity, unit price, amount before VAT, rate, VAT
                // amount and amount after tax. Identifiers and dates are centred and the last six
                // numeric cells are right-aligned, so swapping arguments would misplace values
                // under the headings.
                ivoicedetails += String.Format("<tr> " +
                    "<td style='text-align: center;'>{0}</td> " +
                    "<td>{1}</td> " +
                    "<td>{2}</td> " +
                    "<td>{3}</td> " +
                    "<td style='text-align: center;'>{4}</td> " +
                    "<td style='text-align: center;'>{5}</td> " +
                    "<td style='text-align: right;'>{6}</td> " +
                    "<td style='text-align: right;'>{7}</td> " +
                    "<td style='text-align: right;'>{8}</td> " +
                    "<td style='text-align: right;'>{9}</td> " +
                    "<td style='text-align: right;'>{10}</td> " +
                    "<td style='text-align: right;'>{11}</td> " +
                "</tr>",
                HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["STT"]),
                HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["ProductCode"]),
                HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["ProductName"]),
                HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["BatchNo"]),
                HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["ExpiryDate"]),
                HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Unit"]),
                HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Quantity"]),
                HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Price"]),
                HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Amount"]),
                HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Tax"]),
                HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["DetailVatAmount"]),
                HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["DetailTotalAmount"]));
            }
            if (buyer)
            {
                buyer_sign = "<div class='bg_check' style = 'border: 1px solid red; padding: 5px;color: red;' >" +
                         "<p > ký bởi: " + companyname + " </p >" +
                         "<p > " + date + " </p >" +
                     "</div >";
            }
            // This head uses smaller fonts than the standard layout (10px italics, 12px text) and
            // adds word-break so long values wrap inside the narrow columns. Boxleft, Boxmid and
            // Boxright are 35%, 27% and 38% wide, adding up to 100%, and each drops the borders
            // that its neighbour already draws. bg_check again embeds img_check unquoted.
            string result = "<!DOCTYPE html>" +
                                "<html>" +
                                "<head>" +
                                "<meta charset='UTF-8'>" +
                                "<style> " +
                                "i{font-size: 10px;font-weight: normal;} " +
                                "p{font-size: 12px;word-break:break-word} " +
                                ".BuyerBody p{margin: 5px;} " +

                                ".Boxleft " +
                                "{border: 1px solid black;" +
                                "border-top:none;" +
                                "border-right:none;" +
                                "width: 35%;" +
                                "vertical-align: top;} " +

                                ".Boxmid " +
                                "{border: 1px solid black;" +
                                "width: 27%;vertical-align: top;} " +

                                ".Boxright " +
                                "{border: 1px solid black;" +
                                "border-top:none;" +
                                "border-left:none;" +
                                "width: 38%;} " +

                                ".Details,.BuyerBody" +
                                "{width: 100%;border-collapse: collapse;} " +

                                ".Details>tbody>tr>td,.Details>tfoot>tr>td,th" +
                                "{font-size: 12px;border: 1px solid black;" +
                                "padding-top: 5px;word-break:break-word} " +

                                ".th_second th, td" +
                                "{border-top: none;}" +
                                " .bg_check{" +
                                "background-image: url(" + img_check + ");" +
                                "background-repeat: no-repeat;" +
                                "background-position: right center;" +
                                "}" +
                                " </style>"
                                + "</head>";
            // Opens the 1160px page container with 15px padding. The first header row puts the
            // seller name across two cells. The second row holds seller contact lines at 65% and
            // form, serial and number at 30%. The third row spans three cells with the title and
            // signdate.
            result += "<body style='font-family: Arial, Helvetica, sans-serif;'>" +
                        " <div style='width: 1160px;margin: 0 auto;" +
                        "border:1px solid black; " +
                        "padding: 15px;'>" +

                        " <table style='width: 100%;border-collapse: collapse;'>" +
                            " <tr>" +
                               " <td></td>" +
                                " <td colspan='2'><b>" + tencty + "</b>" +
                                "</td>" +
                            " </tr>" +

                            " <tr>" +
                                " <td style='border: none;width: 15%;' >" +
                                "</td>" +
                                " <td style='border: none;width: 65%;'>" +

                                    " <p>Mã số thuế <i>(Tax code)</i>: " + mst + "</p> " +
                                    "<p>Địa chỉ <i>(Address)</i>: " + dc_tencty + "</p> " +
                                    "<p>Điện thoại <i>(Tel) </i>: " + dt_tencty + "</p> " +
                                    "<p>Số tài khoản <i>(A/c No.)</i>: " + sotk_tencty + "</p> " +
                                "</td>" +
                                " <td style='border: none;width: 30%;'>" +
                                    " <div >" +
                                        " <p>Mẫu số <i>(Form)</i>: <b>" + mau_hd + "</b></p> " +
                                        "<p > Ký hiệu <i>(Serial)</i>:  <b>" + kyhieu_hd + "</b> " +
                                        "</p>" +
                                        " <p > Số <i>(No)</i>: <b>" + num_hd + "</b></p> " +
                                    "</div>" +
                                " </td>" +
                            " </tr> " +

                            "<tr>" +
                                " <td colspan='3' style='border: none;width: 50%;'>" +
                                    " <div style='text-align: center;'> " +
                                        "<h3 style='margin-bottom: 0px;font-size: 20px;padding-top:15px'> HÓA ĐƠN GIÁ TRỊ GIA TĂNG</h3>" +
                                        " <h3 style='margin: 0px;font-size: 20px'><i>(VAT INVOICE)" +
                                            "</i></h3>" +
                                            " <p>" + signdate + "</p>" +
                                    " </div>" +
                                " </td>" +
                            " </tr>" +
                        " </table>";

            // The buyer grid has seven rows. The middle column is one Boxmid cell with rowspan 7
            // for the delivery address. The left column's rowspans add up to 1 + 2 + 3 + 1 = 7:
            // buyer, company, address, tax code. The right column has one cell per row, seven in
            // all: customer code, PO no., system no., due date, payment method, currency and
            // exchange rate. Changing any rowspan without changing the row count would shift cells
            // out of their columns.
            result += "<!-- Body -->" +
                    " <table class='BuyerBody'>" +
                        " <tbody>" +
                        " <tr>" +
                            " <td class='Boxleft' style='border-top:1px solid black;'>" +
                                "<p>Họ tên người mua hàng <i>(Buyer)</i>: " + tenngmua + "</p>" +
                            "</td>" +

                            " <td rowspan='7' class='Boxmid' style='border-bottom: none;'>" +
                                " <p>Địa chỉ giao hàng <i>(Delivery add)</i>: " + diachigiaohang + "</p>" +
                            "</td>" +

                            " <td class='Boxright' style='border-top:1px solid black;' >" +
                                " <p>Mã khách hàng <i>(Customer code)</i>: " + makhachhang + "</p>" +
                            "</td>" +
                        " </tr>" +

                        " <tr >" +
                            " <td rowspan='2'  class='Boxleft'>" +
                                "<p>Tên đơn vị <i>(Customer's name)</i>:  " + tencongty + "</p>" +
                            "</td>" +
                            " <td class='Boxright' >" +
                                " <p>Đơn đặt hàng số <i>(PO no.)</i>: " + ponumber + "</p>" +
                            "</td>" +
                        " </tr>" +

                        " <tr>" +
                            " <td class='Boxright'>" +
                                "<p>Số hệ thống <i>(System no.)</i>: " + sysnote + "</p>" +
                            "</td>" +
                        " </tr>" +

                        " <tr>" +
                            " <td rowspan='3'  class='Boxleft'>" +
                                "<p>Địa chỉ <i>(Address) </i>: " + diachi + "</p>" +
                            "</td>" +

                            " <td class='Boxright'>" +
                                " <p>Hạn thanh toán <i>(Due date) </i>: " +
                                duedate + "</p>" +
                            "</td>" +
                        " </tr> " +

                        "<tr>" +
                            " <td class='Boxright'>" +
                                "<p>Hình thức thanh toán <i>(Payment method)</i>: " +
                                hinhthuctt +
                                "</p>" +
                            "</td>" +
                        " </tr> " +

                        "<tr>" +
                            " <td class='Boxright'>" +
                                " <p>Đơn vị tiền tệ <i>(Currency)</i>:  " +
                                moneycode + "</p>" +
                            "</td>" +
                        " </tr>" +

                        " <tr>" +
                            " <td  class='Boxleft' style='border-bottom: none;'>" +
                                " <p>Mã số thuế <i>(Tax code)</i>: " + mst1 + "</p>" +
                            "</td>" +
                            " <td class='Boxright' style='border-bottom: none;'>" +
                                " <p>Tỷ giá/VND: " + exchangerate + "</p>" +
                            "</td>" +
                        " </tr>" +
                        " </tbody>" +
                    " </table>";

            // This div stays open. Together with the div opened by the details block and the
            // 1160px container, it is closed by the three closing div tags that follow the footer.
            result += " <div >";

            // Each column heading uses two header rows: the Vietnamese label with no bottom border
            // and the English label with no top border, so each pair reads as one cell. The fixed
            // widths add up to 1050px. Because .Details sets width 100%, the browser spreads the
            // remaining width across the columns.
            result += "<!-- Details -->" +
                    " <div >" +
                        " <table class='Details' " +
                         "style='border-collapse: collapse;' " + " >" +

                            " <thead>" +
                                " <tr>" +
                                    " <th " +
                                        " width='30px'" +
                                        " style='border-bottom:none;'>STT</th>" +
                                    " <th " +
                                        " width='80px'" +
                                        " style='border-bottom:none;'>Mã hàng</th>" +
                                    " <th " +
                                        " width='261px'" +
                                        " style='border-bottom:none;'>Tên hàng hóa, dịch vụ</th>" +
                                    " <th " +
                                        " width='80px'" +
                                        " style='border-bottom:none;'>Số lô</th>" +
                                    " <th " +
                                        " width='80px'" +
                                        " style='border-bottom:none;'>Hạn dùng</th>" +
                                    " <th " +
                                        " width='50px'" +
                                        " style='border-bottom:none;'>Đơn vị<br> tính</th>" +
                                    " <th " +
                                        " width='71px'" +
                                        " style='border-bottom:none;'>Số lượng</th>" +
                                    " <th " +
                                        " width='79px'" +
                                        " style='border-bottom:none;'>Đơn giá</th>" +
                                    " <th " +
                                        " width='90px'" +
                                        " style='border-bottom:none;'>Thành tiền<br> trước thuế</th>" +
                                    " <th " +
                                        " width='49px'" +
                                        " style='border-bottom:none;'>Thuế <br> suất %</th>" +
                                    " <th " +
                                        " width='80px'" +
                                        " style='border-bottom:none;'>Tiền thuế</th>" +
                                    " <th " +
                                        " width='100px'" +
                                        " style='border-bottom:none;'>Tổng tiền<br> sau thuế</th>" +

                                " </tr>" +
                                 " <tr>" +
                                    " <th " +
                                        "  style='border-top:none;'><i>(No.)</i></th>" +
                                    " <th " +
                                        "  style='border-top:none;'><i>(Product code)</i></th>" +
                                    " <th " +
                                        "  style='border-top:none;'><i>(Name of goods, services)</i></th>" +
                                    " <th " +
                                        "  style='border-top:none;'><i>(Batch no.)</i></th>" +
                                    " <th " +
                                        " style='border-top:none;'><i>(Expiry date)</i></th>" +
                                    " <th " +
                                        " style='border-top:none;'><i>(Unit)</i></th>" +
                                    " <th " +
                                        "  style='border-top:none;'><i>(Quantity)</i></th>" +
                                    " <th " +
                                        " style='border-top:none;'><i>(Unit Price)</i></th>" +
                                    " <th " +
                                       "  style='border-top:none;width:90px'><i>(Amount before VAT)</i></th>" +
                                    " <th " +
                                        "  style='border-top:none;'><i>(Tax rate)</i></th>" +
                                    " <th " +
                                        "  style='border-top:none;'><i>(Vat amount)</i></th>" +
                                    " <th " +
                                        " style='border-top:none;'><i>(Amount after tax)</i></th>" +

                                " </tr>" +
                            " </thead> " +

                            "<tbody> " +

                             "<!-- body details --> " +
                             ivoicedetails +
                    "</tbody>" +
                    " </table>";

            // The summary table has five columns and seven rows: two header rows, then non-VAT,
            // 0%, 5%, 10% and the total. The non-VAT and 0% rows show "-" for tax. A second
            // .Details table follows with the amount in words, whose label cell takes 20% of the
            // width.
            result += "<table class='Details' >" +
                        " <tbody>" +
                            " <tr>" +
                                " <td style='width: 399px;padding:8px;border-top:none;text-align: center;'>" +
                                    "Tổng hợp" +
                                "</td>" +
                                 " <td style='width: 88px;border-top:none;text-align: center;'>" +
                                    "Thuế suất<br> GTGT" +
                                "</td>" +
                                 " <td style='width: 227px;border-top:none;text-align: center;'>" +
                                    "Trị giá chưa có thuế GTGT" +
                                "</td>" +
                                 " <td style='width: 244px;border-top:none;text-align: center;'>" +
                                    "Tiền thuế GTGT" +
                                "</td>" +
                                " <td style='width: 200px;border-top:none;text-align: center;'>" +
                                    "Trị giá thanh toán" +
                                "</td>" +
                            " </tr>" +

                            " <tr>" +
                                " <td style='width: 399px;padding:8px;border-top:none;text-align: center;'>" +
                                    "<i>(Summary)</i>" +
                                "</td>" +
                                 " <td style='width: 88px;border-top:none;text-align: center;'>" +
                                    "<i>(Tax rate)</i>" +
                                "</td>" +
                                 " <td style='width: 227px;border-top:none;text-align: center;'>" +
                                    "<i>(Amount before tax)</i>" +
                                "</td>" +
                                 " <td style='width: 246px;border-top:none;text-align: center;'>" +
                                    "<i>(Tax Amount)</i>" +
                                 "</td>" +
                                " <td style='width: 200px;border-top:none;text-align: center;'>" +
                                    "<i>(Payment amount)</i>" +
                                "</td>" +
                            " </tr>" +

                            " <tr>" +
                                " <td style='width: 399px;padding:8px;border-top:none;'>" +
                                    "Hàng hóa dịch vụ không tính thuế GTGT <i>(Non VAT goods)</i>" +
                                "</td>" +
                                 " <td style='width: 88px;border-top:none;text-align: center;'>" +
                                    "X" +
                                "</td>" +
                                 " <td style='width: 227px;border-top:none;text-align: right;'>" +
                                       amountno_notax +
                                "</td>" +
                                 " <td style='width: 246px;border-top:none;text-align: right;'>" + "-" +
                                "</td>" +
                                 " <td style='width: 200px;border-top:none;text-align: right;'>" +
                                        amountno +
                                "</td>" +
                            " </tr>" +

                            " <tr>" +
                                " <td style='width: 399px;padding:8px;'>" +
                                    "Hàng hóa dịch vụ chịu thuế suất <i>(VAT goods)</i>" +
                                "</td>" +
                                 " <td style='width: 88px;text-align: center;'>" +
                                    "0%" +
                                "</td>" +
                                 " <td style='width: 227px;text-align: right;'>" +
                                        amountno_notax0 +
                                "</td>" +
                                 " <td style='width: 246px;text-align: right;'>" + "-" +
                                "</td>" +
                                 " <td style='width: 200px;text-align: right;'>" +
                                        amount0 +
                                "</td>" +
                            " </tr>" +

                            " <tr>" +
                                " <td style='width: 399px;padding:8px;'>" +
                                    "Hàng hóa dịch vụ chịu thuế suất <i>(VAT goods)</i>" +
                                "</td>" +
                                 " <td style='width: 88px;text-align: center;'>" +
                                    "5%" +
                                "</td>" +
                                 " <td style='width: 227px;text-align: right;'>" +
                                       amountno_notax5 +
                                "</td>" +
                                 " <td style='width: 246px;text-align: right;'>" +
                                       amounttax5 +
                                "</td>" +
                                 " <td style='width: 200px;text-align: right;'>" +
                                       amount5 +
                                "</td>" +
                            " </tr>" +

                            " <tr>" +
                                " <td style='width: 399px;padding:8px;'>" +
                                    "Hàng hóa dịch vụ chịu thuế suất <i>(VAT goods)</i>" +
                                "</td>" +
                                 " <td style='width: 88px;text-align: center;'>" +
                                    "10%" +
                                "</td>" +
                                 " <td style='width: 227px;text-align: right;'>" +
                                          amountno_notax10 +
                                "</td>" +
                                 " <td style='width: 246px;text-align: right;'>" +
                                         amounttax10 +
                                "</td>" +
                                 " <td style='width: 200px;text-align: right;'>" +
                                         amount10 +
                                "</td>" +
                            " </tr>" +

                            " <tr>" +
                                " <td style='width: 399px;padding:8px;'>" +
                                    "Tổng cộng tiền thanh toán <i>(Total payment amount)</i>:" +
                                "</td>" +
                                 " <td style='width: 88px;text-align: center;'>" +
                                "</td>" +
                                 " <td style='width: 227px;text-align: right;'>" +
                                    totalmoneyno_tax +
                                "</td>" +
                                 " <td style='width: 246px;text-align: right;'>" +
                                    moneytax +
                                "</td>" +
                                 " <td style='width: 200px;text-align: right;'>" +
                                     totalmoney +
                                "</td>" +
                            " </tr>" +

                    " </tbody>" +
                    " </table>" +

                    " <table class='Details'>" +
                        " <tbody>" +
                            " <tr>" +
                                " <td style='padding: 8px;" +
                                    "border-right: none;" +
                                    "border-top: none;" +
                                    "width: 20%;'>" +
                                    " <label>Số tiền viết bằng chữ <i>(Amount in words)</i>:</label>" +
                                " </td>" +
                                " <td style='border-left:none;border-top: none;'>" +
                                   texttotalmoney +
                                "</td>" +
                            " </tr>" +
                        " </tbody>" +
                    " </table>";

            // The signature layout matches the standard one, with widths of 35%, 30% and 35%. The
            // only difference is that the "Ký " prefix is added here, because signdate was kept
            // bare for the title.
            result += "<!-- Signal -->" +
                "<table style='width: 100%;margin-top:30px;'>" +
                   "<tr>" +
                        "<td style='width: 35%;'>" +
                            "<p style='text-align: center;'>" +
                                "<b>Người mua hàng</b> " +
                                "<i><b>(Buyer)</b></i>" +
                            "</p>" +
                        "</td>" +
                        "<td style='width: 30%;'></td>" +
                        "<td style='width: 35%;'>" +
                            "<p style='text-align: center;'>" +
                                "<b>Người bán hàng</b> " +
                                "<i><b>(Seller)</b></i>" +
                            "</p>" +
                        "</td>" +
                    "</tr>" +
                    "<tr>" +
                        "<td >" + buyer_sign +
                        "</td>" +
                       "<td></td>" +
                       "<td>" +
                           "<div class='bg_check' " +
                               "style='border: 1px solid red; padding: 5px;color: red;'>" +
                                "<p>" + companysign + "</p>" +
                                "<p>Ký " + signdate + "</p>" +
                           "</div>" +
                       "</td>" +
                   "</tr>" +
            "</table>";

            // Each status value gets its own centred div below the signatures, so an empty value
            // still leaves an empty paragraph.
            result += "<!-- Status Invoice  --> " +
                "<div style='text-align: center;'>" +
                    "<p>" + ivoicecode + "</p>" +
                "</div> " +

                "<div style='text-align: center;'>" +
                    "<p>" + statusinvoice + "</p>" +
                "</div> " +

                "<div style='text-align: center;'>" +
                    "<p>" + isconvert + "</p>" +
                "</div>";

            // The footer is fixed provider text. The three closing div tags after it close the
            // details div, the wrapper from the earlier single-div append and the page container,
            // and then the document ends.
            result += "<!-- footer -->" +
               "<div style='clear: both; " +
                      "font-size: 11px; " +
                   "font-style: italic; " +
                   "text-align: center; " +
                   "border-top: 1px dashed #000; " +
                   "width: 100%;'>Cung cấp giải pháp hóa đơn điện tử: " +
                       "Công ty cổ phần Hóa Đơn Mẫu, MST:0000000000, " +
                       "website:https://invoice-portal.example, hotline: 19000000 - 19000000" +
                   "</div>" +
           "</div></div> " +
           "</div>" +
           "</body></html>";
            // The finished document is returned as one string for the caller to display or save.
            return result;
        }
        #endregion
    }
}
