/*
 * Turns an invoice DataSet into a complete standalone HTML page, in one of two layouts. The first
 * has a single VAT rate plus charge lines. The second shows VAT per line and a summary by 0%, 5%
 * and 10% rate buckets. Both methods first pass the dataset through EncodeForHtml and read every
 * value from the dataset it returns. They read scalars from row 0 of the Ivoice and CusivoiceTempt
 * tables, build one table row per IvoiceDetail row, and join the header, parties, details, totals,
 * signature boxes, status lines and footer in that fixed order. No arithmetic is done anywhere:
 * every amount, rate and amount-in-words is printed as stored. The only shared state is the
 * img_check field, which becomes the background image of the signature boxes.
 */
using System;
using System.Data;
using System.Windows;

namespace BradaVio
{
    /// <summary>
    /// Interaction logic for ViewXMLOffline.xaml
    /// </summary>
    public partial class ViewXMLOffline : Window
    {
        # region Tạo MS 7
        /// <summary>
        /// Builds the six-column layout. Ivoice and CusivoiceTempt must each have at least one row,
        /// because only Rows[0] is read. A missing table makes Tables[...] return null and the
        /// first access throws. A missing column makes the DataRow indexer throw ArgumentException,
        /// so every column named below is a hard requirement. When buyer is true, a signature box
        /// is also drawn in the buyer cell.
        /// </summary>
        private string BuildInvoiceHtmlSimple(DataSet dataset, bool buyer)
        {
            // Reassigns the parameter, so every read below, including the detail loop and the
            // String.Format arguments, uses the dataset returned here and not the caller's
            // original.
            dataset = EncodeForHtml(dataset);
            #region Content
            // Joins the buyer's AccBank and Bank with one space. For example, "123" and "ABC" give
            // "123 ABC". A DBNull cell concatenates as an empty string, so if both are empty the
            // result is a single space. This value is shown later under the account-number label
            // of the buyer block.
            string payment = dataset.Tables["Ivoice"].Rows[0]["AccBank"] + " " + dataset.Tables["Ivoice"].Rows[0]["Bank"];//Nơi thanh toán
            // Each value is turned into text with ToString, so a DBNull cell renders as an empty
            // totals cell rather than "0". Numbers keep whatever formatting they have in the
            // dataset.
            string _total = dataset.Tables["Ivoice"].Rows[0]["TotalMoneyNoTax"].ToString();//Tổng tiền trước thuế
            string _taxRate = dataset.Tables["Ivoice"].Rows[0]["Tax"].ToString();//Thuế suất
            string _taxMoney = dataset.Tables["Ivoice"].Rows[0]["MoneyTax"].ToString();//Tiền thuế
            string _airportCharges = dataset.Tables["Ivoice"].Rows[0]["AirportCharges"].ToString();//lệ phí sân bay
            string _securityCharges = dataset.Tables["Ivoice"].Rows[0]["SecurityCharges"].ToString();//phí chiếu rọi an ninh
            string _otherTax = dataset.Tables["Ivoice"].Rows[0]["OtherTax"].ToString();//thuế khác
            string _otherCharges = dataset.Tables["Ivoice"].Rows[0]["OtherCharges"].ToString();//phí khác
            // TotalAmount is printed next to the "(1.1 + 1.2 + 2 + 3 + 4 + 5)" label but is not
            // computed from those parts here. If the stored figures disagree, the page shows them
            // as they are.
            string _totalPayment = dataset.Tables["Ivoice"].Rows[0]["TotalAmount"].ToString();//tổng tiền thanh toán
            string _totalPaymentChar = dataset.Tables["Ivoice"].Rows[0]["TextTotalMoney"].ToString();//Số tiền viết bằng chữ
            #endregion

            # region Detail
            // Accumulates the body rows of the detail table. With zero IvoiceDetail rows this
            // stays empty, and the body holds only the exchange-rate row.
            String detail = "";
            for (int i = 0; i < dataset.Tables["IvoiceDetail"].Rows.Count; i++)
            {
                // Six cells in header order (STT, ProductName, Unit, Quantity, Price, Amount).
                // This count must match the six header columns and the colspans in the footer.
                // String.Format prints a DBNull value as an empty cell.
                detail += string.Format("<tr>" +
                    "<td style='text-align: center;'>{0}</td>" +
                    "<td><div>{1}</div></td>" +
                    "<td style='text-align: center;'>{2}</td>" +
                    "<td style='text-align: center;'>{3}</td>" +
                    "<td style='text-align: right;'>{4}</td>" +
                    "<td style='text-align: right;'>{5}</td>" +
                    "</tr>",
                            dataset.Tables["IvoiceDetail"].Rows[i]["STT"],
                            dataset.Tables["IvoiceDetail"].Rows[i]["ProductName"],
                            dataset.Tables["IvoiceDetail"].Rows[i]["Unit"],
                            dataset.Tables["IvoiceDetail"].Rows[i]["Quantity"],
                            dataset.Tables["IvoiceDetail"].Rows[i]["Price"],
                            dataset.Tables["IvoiceDetail"].Rows[i]["Amount"]
                            );

            }
            #endregion

            # region Sign Invoice
            // The buyer's signature box shows the buyer company name from Ivoice, the same value
            // shown under Company in the buyer block, together with DateofSign.
            String customer_sign = dataset.Tables["Ivoice"].Rows[0]["CompanyName"].ToString();
            String date_check_cus = dataset.Tables["Ivoice"].Rows[0]["DateofSign"].ToString();

            // The seller box always uses CompanySign from the template table and DateofInvoice
            // from Ivoice, whatever the value of buyer.
            String CompanySign = dataset.Tables["CusivoiceTempt"].Rows[0]["CompanySign"].ToString();
            String DateofInvoice = dataset.Tables["Ivoice"].Rows[0]["DateofInvoice"].ToString();
            String IvoiceCode = dataset.Tables["Ivoice"].Rows[0]["IvoiceCode"].ToString();
            String StatusInvoice = dataset.Tables["Ivoice"].Rows[0]["StatusInvoice"].ToString();
            String IsConvert = dataset.Tables["Ivoice"].Rows[0]["IsConvert"].ToString();

            // Stays empty when buyer is false, so the buyer cell of the signature table renders
            // with no box at all.
            string customer_check = "";
            if (buyer == true)
            {
                customer_check = "<div class='bg_check' style = 'border: 1px solid red; padding: 5px;color: red;' ><p > ký bởi: "+ customer_sign + " </p ><p > "+ date_check_cus + " </p ></div >";
            }
            #endregion

            # region Variable
            // Page head and CSS. The bg_class rule puts img_check inside an unquoted url(...),
            // behind both signature boxes. Th cells and the body and footer cells of .Details
            // tables get a black border, and the td selector drops the top border of every table
            // cell on the page. This string is duplicated verbatim in the breakdown method, so a
            // style change must be made in both.
            string style = "<!DOCTYPE html> <html><head> <meta charset='UTF-8'> <style> i{font-size: 13px;font-weight: normal;} p{font-size: 15px;} .Details>tbody>tr>td,.Details>tfoot>tr>td,th{font-size: 15px;border: 1px solid black;padding-top: 5px;} .th_second th, td{border-top: none;} .Details{width: 100%;border-collapse: collapse;} .bg_check{background-image: url("+ img_check + ");background-repeat: no-repeat;background-position: right center;}</style> </head>";
            // Opens the 827px framed container that the footer closes. The lower-case "ivoice"
            // still finds the Ivoice table, because DataTableCollection falls back to a
            // case-insensitive match. That holds only while no other table name differs from it by
            // case alone.
            String html =  style + "<body style='font-family: Arial, Helvetica, sans-serif;'><div style='width: 827px;margin: 0 auto; border:1px solid black; padding-right: 18px;padding-top:20px;'><table><tr><td style='border: none;width: 20%;' ><div style='text-align: right;padding-top: 10px;'></div></td><td style='border: none;width: 45%;'><div style='text-align: center;'><h3 style='margin-bottom: 0px;font-size: 20px'> HÓA ĐƠN GIÁ TRỊ GIA TĂNG</h3><h3 style='margin: 0px;font-size: 20px'><i>(VAT INVOICE)</i></h3><p>"+ dataset.Tables["ivoice"].Rows[0]["DateofInvoice"]  + "</p></div></td><td style='border: none;width: 25%;'><div ><p>Mẫu số <i>(Form)</i>: <b>"+ dataset.Tables["CusivoiceTempt"].Rows[0]["TemptCode"] +"</b></p><p > Ký hiệu <i>(Serial)</i>:  <b>"+ dataset.Tables["CusivoiceTempt"].Rows[0]["Symbol"] +"</b> </p><p > Số <i>(No)</i>: <b>"+ dataset.Tables["Ivoice"].Rows[0]["InvoiceNumber"] +"</b></p></div></td></tr> </table>";
            // Placeholders {0}–{4} are seller data from CusivoiceTempt and {5}–{8} are buyer data
            // from Ivoice. {9} is the AccBank-plus-Bank string built above, shown under the
            // buyer's account-number label. {10} is PaymentTerm, shown as the payment method. The
            // values are passed as arguments, so braces inside them are not treated as format
            // items.
            html += String.Format("<div style='margin-top: 80px; margin-left: 20px;'><div><p>Đơn vị bán hàng <i>(Seller's name)</i>: {0}</p><p>Mã số thuế <i>(Tax code)</i>: {1}</p><p>Địa chỉ <i>(Address)</i>: {2}</p><p>Điện thoại <i>(Tel) </i>: {3}</p><p>Số tài khoản <i>(A/c No.)</i>: {4}</p><hr></div> <div><p>Họ tên người mua hàng <i>(Buyer's name)</i>: {5}</p><p>Tên đơn vị <i>(Company)</i>: {6}</p><p>Mã số thuế <i>(Tax code)</i>: {7}</p><p>Địa chỉ <i>(Address) </i>: {8}</p><p>Số tài khoản <i>(A/c No.)</i>: {9}</p><p>Hình thức thanh toán <i>(Payment method)</i>: {10}</p></div>",
                dataset.Tables["CusivoiceTempt"].Rows[0]["CompanyName"],
                dataset.Tables["CusivoiceTempt"].Rows[0]["Taxcode"],
                dataset.Tables["CusivoiceTempt"].Rows[0]["Address"],
                dataset.Tables["CusivoiceTempt"].Rows[0]["PhoneNumber"],
                dataset.Tables["CusivoiceTempt"].Rows[0]["AccBank"],
                dataset.Tables["Ivoice"].Rows[0]["ContractName"],
                dataset.Tables["Ivoice"].Rows[0]["CompanyName"],
                dataset.Tables["Ivoice"].Rows[0]["CompanyTaxcode"],
                dataset.Tables["Ivoice"].Rows[0]["CompanyAdd"],
                payment,
                dataset.Tables["Ivoice"].Rows[0]["PaymentTerm"]
                );
            #endregion
            // The header's second row, "1 … 6=4x5", is a fixed label, not a calculation. The
            // exchange-rate row follows the details in the second column. The totals sit in the
            // tfoot of the same table. Every footer row's colspans add up to 6: 5+1 for each
            // amount, 3+2+1 so the VAT rate and tax amount sit side by side, and 2+4 for the
            // amount in words. Adding a detail column means updating all of these.
            html += " <!-- Details --><div><table class='Details' style='border-collapse: collapse;'><thead><tr><th style='border-spacing: 0px;'  width='40px'>STT<br><i>(No.)</i></th><th  width='330px'>Tên hàng hóa, dịch vụ<br><i>(Description)</i></th><th  width='110px'>Đơn vị tính<br><i>(Unit)</i></th><th  width='85px'>Số lượng<br><i>(Quantity)</i></th><th  width='110px'>Đơn giá<br><i>(Unit Price)</i></th><th  width='150px'>Thành tiền<br><i>(Amount)</i></th></tr><tr class='th_second'><th  width='40px'>1</th><th  width='330px'>2</th><th  width='110px'>3</th><th  width='85px'>4</th><th  width='110px'>5</th><th  width='150px'>6=4x5</th></tr></thead><tbody>"+ detail +"<!-- Exchange --><tr><td></td><td style='text-align: center;height: 20px;'>"+ dataset.Tables["Ivoice"].Rows[0]["ExchangeRate"] + "</td><td></td><td></td><td></td><td></td></tr></tbody><tfoot>" +
                        " <!-- OtherTax --><tr ><td colspan='5' style='padding: 5px 0 5px 50px;border-right: none'><label><b>1.1 Tổng số tiền <i><b>(Total)</b></i>:</b></label></td><td colspan='1' style='text-align: right;'>"+ _total + "</td></tr>"+
                        "<!-- 1.2 --><tr><td colspan='3' style='padding: 5px 0 5px 50px;border-right: none'><label><b>1.2. Thuế suất GTGT <i><b>(VAT rate)</b></i>:</b></label></td><td colspan='2' style='text-align: right;border-left: none;'>"+ _taxRate + "</td><td colspan='1' style='text-align: right;border-left: none'>"+ _taxMoney + "</td></tr><tr><td colspan='5' style='padding: 5px 0 5px 50px;'><label><b> 2. Lệ phí sân bay <i><b>(Airport charges)</b></i>:</b></label></td><td colspan='1' style='text-align: right;border-left: none'>"+ _airportCharges + "</td></tr><tr><td colspan='5' style='padding: 5px 0 5px 50px;'><label><b> 3. Phí chiếu rọi an ninh <i><b>(Security screening service charge)</b></i>:</b></label></td><td colspan='1' style='text-align: right;border-left: none'>"+ _securityCharges + "</td></tr><tr><td colspan='5' style='padding: 5px 0 5px 50px;'><label><b> 4. Thuế khác <i><b>(Other Taxes)</b></i>:</b></label></td><td colspan='1' style='text-align: right;border-left: none'>"+ _otherTax + "</td></tr><tr><td colspan='5' style='padding: 5px 0 5px 50px;'><label><b>  5. Phí khác <i><b>(Other Charges)</b></i>:</b></label></td><td colspan='1' style='text-align: right;border-left: none'>"+ _otherCharges + "</td></tr><tr><td colspan='5' style='padding: 5px 0 5px 50px;'><label><b>Tổng số tiền thanh toán <i><b>(Equivalent amount paid)</b></i> (1.1 + 1.2 + 2 + 3 + 4 + 5):</b></label></td><td colspan='1' style='text-align: right;border-left: none'>"+ _totalPayment + "</td></tr><tr ><td colspan='2' style='padding: 8px;border-right: none;'><label >Số tiền viết bằng chữ <i>(Amount in words)</i>:</label></td><td colspan='4'style='border-left: none;'>"+ _totalPaymentChar + "</td></tr></tfoot></table>";
            // Three-column signature table split 35/30/35. The buyer cell holds customer_check,
            // which may be empty. The seller cell always holds the red bordered box with
            // CompanySign and DateofInvoice.
            html += "<!-- Signal --><table style='width: 100%;margin-top:30px;'>" +
                "<tr>" +
                "<td style='width: 35%;'><p style='text-align: center;'><b>Người mua hàng</b> <i><b>(Buyer)</b></i></p></td>" +
                "<td style='width: 30%;'></td>" +
                "<td style='width: 35%;'><p style='text-align: center;'><b>Người bán hàng</b> <i><b>(Seller)</b></i></p></td>" +
                "</tr>" +
                "<tr>" +
                 "<td >"+ customer_check + "</td>" +
                 "<td></td>" +
                 "<td><div class='bg_check' style='border: 1px solid red; padding: 5px;color: red;'><p>"+ CompanySign + "</p><p>Ký "+ DateofInvoice + "</p></div></td>" +
                "</tr>" +
                "</table>";
            // IvoiceCode, StatusInvoice and IsConvert are each printed raw in their own centred
            // paragraph. An empty value still leaves an empty paragraph in the page.
            html += "<!-- Status Invoice  --> <div style='text-align: center;'><p>"+ IvoiceCode + "</p></div> <div style='text-align: center;'><p>"+ StatusInvoice + "</p></div> <div style='text-align: center;'><p>"+ IsConvert + "</p></div>";
            // Footer

            html += "<!-- footer --><div style='clear: both; font-size: 11px; font-style: italic; text-align: center; border-top: 1px dashed #000; width: 100%;'>Cung cấp giải pháp hóa đơn điện tử: Example Solutions JSC, MST:0100000000, website:https://einvoice.example, hotline: 1900 0000 - 1900 0000</div></div></div> </div></body></html>";
            // Returns the markup only; rendering or saving it is left to the caller.
            return html;
        }
        #endregion
        /// <summary>
        /// Builds the nine-column layout with per-line VAT and a rate-bucket summary. It needs
        /// different Ivoice columns from the simple layout: Exchange instead of ExchangeRate, the
        /// per-rate Amount* columns, TotalMoney, AuthorisedCollection, Total and TextTotalMoneyEn.
        /// It also needs Tax, AmountTax and TotalMoneyAfterTax on each IvoiceDetail row. The same
        /// row-0, missing-table and missing-column rules apply.
        /// </summary>
        private string BuildInvoiceHtmlVatBreakdown(DataSet dataset, bool buyer)
        {
            // As in the simple layout, every later read uses the dataset returned here.
            dataset = EncodeForHtml(dataset);
            #region Content
            // Same buyer payment string as the simple layout: AccBank and Bank joined by one
            // space, shown under the buyer's account-number label.
            string payment = dataset.Tables["Ivoice"].Rows[0]["AccBank"] + " " + dataset.Tables["Ivoice"].Rows[0]["Bank"];//Nơi thanh toán
            ContainColumn("AccBank", dataset.Tables["CusivoiceTempt"]);
            string Exchange = dataset.Tables["Ivoice"].Rows[0]["Exchange"].ToString();// Tỷ giá
            // AmountNoTax and AmountNo fill the row for goods not subject to VAT. That row has no
            // rate or tax cell, and neither does the 0% row. The 5% and 10% rows each take three
            // values: amount before tax, tax, and amount after tax.
            string AmountNoTax = dataset.Tables["Ivoice"].Rows[0]["AmountNoTax"].ToString();
            string AmountNo = dataset.Tables["Ivoice"].Rows[0]["AmountNo"].ToString();
            string AmountNoTax0 = dataset.Tables["Ivoice"].Rows[0]["AmountNoTax0"].ToString();
            string Amount0 = dataset.Tables["Ivoice"].Rows[0]["Amount0"].ToString();
            string AmountNoTax5 = dataset.Tables["Ivoice"].Rows[0]["AmountNoTax5"].ToString();
            string AmountTax5 = dataset.Tables["Ivoice"].Rows[0]["AmountTax5"].ToString();
            string Amount5 = dataset.Tables["Ivoice"].Rows[0]["Amount5"].ToString();
            string AmountNoTax10 = dataset.Tables["Ivoice"].Rows[0]["AmountNoTax10"].ToString();
            string AmountTax10 = dataset.Tables["Ivoice"].Rows[0]["AmountTax10"].ToString();
            string Amount10 = dataset.Tables["Ivoice"].Rows[0]["Amount10"].ToString();
            // TotalMoneyNoTax, MoneyTax and TotalMoney fill the bucket "Total" row. They are
            // printed as stored, not summed from the bucket values above.
            string TotalMoneyNoTax = dataset.Tables["Ivoice"].Rows[0]["TotalMoneyNoTax"].ToString();
            string MoneyTax = dataset.Tables["Ivoice"].Rows[0]["MoneyTax"].ToString();
            string TotalMoney = dataset.Tables["Ivoice"].Rows[0]["TotalMoney"].ToString();
            // AuthorisedCollection and Total get their own rows after the bucket total. Total is
            // not derived here from TotalMoney plus AuthorisedCollection.
            string AuthorisedCollection = dataset.Tables["Ivoice"].Rows[0]["AuthorisedCollection"].ToString();
            string Total = dataset.Tables["Ivoice"].Rows[0]["Total"].ToString();
            string TextTotalMoney = dataset.Tables["Ivoice"].Rows[0]["TextTotalMoney"].ToString();
            string TextTotalMoneyEn = dataset.Tables["Ivoice"].Rows[0]["TextTotalMoneyEn"].ToString();
            #endregion

            # region Detail
            // With zero IvoiceDetail rows this stays empty, leaving only the exchange row in the
            // body.
            String detail = "";
            for (int i = 0; i < dataset.Tables["IvoiceDetail"].Rows.Count; i++)
            {
                // Nine cells, matching the nine header columns and the nine-cell exchange row.
                // Tax, AmountTax and TotalMoneyAfterTax are printed as stored; the header formulas
                // "8 = (6 x 7)" and "9 = (6 + 8)" are labels only.
                detail += string.Format("<tr>" +
                    "<td style='text-align: center;'>{0}</td>" +
                    "<td><div>{1}</div></td>" +
                    "<td style='text-align: center;'>{2}</td>" +
                    "<td style='text-align: center;'>{3}</td>" +
                    "<td style='text-align: right;'>{4}</td>" +
                    "<td style='text-align: right;'>{5}</td>" +
                    "<td style='text-align: right;'>{6}</td>" +
                    "<td style='text-align: right;'>{7}</td>" +
                    "<td style='text-align: right;'>{8}</td>" +
                    "</tr>",
                            dataset.Tables["IvoiceDetail"].Rows[i]["STT"],
                            dataset.Tables["IvoiceDetail"].Rows[i]["ProductName"],
                            dataset.Tables["IvoiceDetail"].Rows[i]["Unit"],
                            dataset.Tables["IvoiceDetail"].Rows[i]["Quantity"],
                            dataset.Tables["IvoiceDetail"].Rows[i]["Price"],
                            dataset.Tables["IvoiceDetail"].Rows[i]["Amount"],
                            dataset.Tables["IvoiceDetail"].Rows[i]["Tax"],
                            dataset.Tables["IvoiceDetail"].Rows[i]["AmountTax"],
                            dataset.Tables["IvoiceDetail"].Rows[i]["TotalMoneyAfterTax"]
                            );

            }
            #endregion

            # region Sign Invoice
            // Same signature data as the simple layout: the buyer box uses the Ivoice CompanyName
            // and DateofSign, the seller box uses CompanySign and DateofInvoice.
            String customer_sign = dataset.Tables["Ivoice"].Rows[0]["CompanyName"].ToString();
            String date_check_cus = dataset.Tables["Ivoice"].Rows[0]["DateofSign"].ToString();

            String CompanySign = dataset.Tables["CusivoiceTempt"].Rows[0]["CompanySign"].ToString();
            String DateofInvoice = dataset.Tables["Ivoice"].Rows[0]["DateofInvoice"].ToString();
            String IvoiceCode = dataset.Tables["Ivoice"].Rows[0]["IvoiceCode"].ToString();
            String StatusInvoice = dataset.Tables["Ivoice"].Rows[0]["StatusInvoice"].ToString();
            String IsConvert = dataset.Tables["Ivoice"].Rows[0]["IsConvert"].ToString();

            // Empty when buyer is false, so the buyer signature cell is left blank.
            string customer_check = "";
            if (buyer == true)
            {
                customer_check = "<div class='bg_check' style = 'border: 1px solid red; padding: 5px;color: red;' ><p > ký bởi: " + customer_sign + " </p ><p > " + date_check_cus + " </p ></div >";
            }

            #endregion

            # region Variable
            // Same CSS as the simple layout, kept as a separate copy, so edits to either one do
            // not carry over to the other.
            string style = "<!DOCTYPE html> <html><head> <meta charset='UTF-8'> <style> i{font-size: 13px;font-weight: normal;} p{font-size: 15px;} .Details>tbody>tr>td,.Details>tfoot>tr>td,th{font-size: 15px;border: 1px solid black;padding-top: 5px;} .th_second th, td{border-top: none;} .Details{width: 100%;border-collapse: collapse;} .bg_check{background-image: url(" + img_check + ");background-repeat: no-repeat;background-position: right center;}</style> </head>";
            // Same page header as the simple layout, including the case-insensitive "ivoice"
            // lookup.
            String html = style + "<body style='font-family: Arial, Helvetica, sans-serif;'><div style='width: 827px;margin: 0 auto; border:1px solid black; padding-right: 18px;padding-top:20px;'><table><tr><td style='border: none;width: 20%;' ><div style='text-align: right;padding-top: 10px;'></div></td><td style='border: none;width: 45%;'><div style='text-align: center;'><h3 style='margin-bottom: 0px;font-size: 20px'> HÓA ĐƠN GIÁ TRỊ GIA TĂNG</h3><h3 style='margin: 0px;font-size: 20px'><i>(VAT INVOICE)</i></h3><p>" + dataset.Tables["ivoice"].Rows[0]["DateofInvoice"] + "</p></div></td><td style='border: none;width: 25%;'><div ><p>Mẫu số <i>(Form)</i>: <b>" + dataset.Tables["CusivoiceTempt"].Rows[0]["TemptCode"] + "</b></p><p > Ký hiệu <i>(Serial)</i>:  <b>" + dataset.Tables["CusivoiceTempt"].Rows[0]["Symbol"] + "</b> </p><p > Số <i>(No)</i>: <b>" + dataset.Tables["Ivoice"].Rows[0]["InvoiceNumber"] + "</b></p></div></td></tr> </table>";
            html += String.Format("<div style='margin-top: 80px; margin-left: 20px;'><div><p>Đơn vị bán hàng <i>(Seller's name)</i>: {0}</p><p>Mã số thuế <i>(Tax code)</i>: {1}</p><p>Địa chỉ <i>(Address)</i>: {2}</p><p>Điện thoại <i>(Tel) </i>: {3}</p><p>Số tài khoản <i>(A/c No.)</i>: {4}</p><hr></div> <div><p>Họ tên người mua hàng <i>(Buyer's name)</i>: {5}</p><p>Tên đơn vị <i>(Company)</i>: {6}</p><p>Mã số thuế <i>(Tax code)</i>: {7}</p><p>Địa chỉ <i>(Address) </i>: {8}</p><p>Số tài khoản <i>(A/c No.)</i>: {9}</p><p>Hình thức thanh toán <i>(Payment method)</i>: {10}</p></div>",
                dataset.Tables["CusivoiceTempt"].Rows[0]["CompanyName"],
                dataset.Tables["CusivoiceTempt"].Rows[0]["Taxcode"],
                dataset.Tables["CusivoiceTempt"].Rows[0]["Address"],
                dataset.Tables["CusivoiceTempt"].Rows[0]["PhoneNumber"],
                dataset.Tables["CusivoiceTempt"].Rows[0]["AccBank"],
                dataset.Tables["Ivoice"].Rows[0]["ContractName"],
                dataset.Tables["Ivoice"].Rows[0]["CompanyName"],
                dataset.Tables["Ivoice"].Rows[0]["CompanyTaxcode"],
                dataset.Tables["Ivoice"].Rows[0]["CompanyAdd"],
                payment,
                dataset.Tables["Ivoice"].Rows[0]["PaymentTerm"]
                );
            #endregion
            // Each header is split across two rows: Vietnamese with no bottom border, then English
            // with no top border, so the pair reads as one cell. A third row numbers the columns
            // 1–9. The table is closed right after the exchange row. Unlike the simple layout, the
            // totals go into separate tables below.
            html += "<!-- Details --><div ><table class='Details' style='border-collapse: collapse;'  >" +
                "<thead><tr><th  width='40px' style='border-bottom:none;'>STT</th><th  width='330px' style='border-bottom:none;'>Tên hàng hóa, dịch vụ</th>" +
                "<th  width='110px' style='border-bottom:none;'>Đơn vị tính</th><th  width='85px' style='border-bottom:none;'>Số lượng</th>" +
                "<th  width='110px' style='border-bottom:none;'>Đơn giá</th><th  width='150px' style='border-bottom:none;'>Thành tiền<br> trước thuế</th><th  width='150px' style='border-bottom:none;'>Thuế suất</th><th  width='150px' style='border-bottom:none;'>Tiền thuế GTGT</th><th  width='150px' style='border-bottom:none;'>Thành tiền <br> sau thuế</th></tr>" +

                "<tr><th  width='40px' style='border-top:none;'><i>(No.)</i></th><th  width='330px' style='border-top:none;'><i>(Description)</i></th><th  width='110px' style='border-top:none;'><i>(Unit)</i></th><th  width='85px' style='border-top:none;'><i>(Quantity)</i></th><th  width='110px' style='border-top:none;'><i>(Unit Price)</i></th><th  width='150px' style='border-top:none;'><i>(Amount before VAT)</i></th><th  width='150px' style='border-top:none;'><i>(VAT rate)</i></th><th  width='150px' style='border-top:none;'><i>(VAT amount)</i></th><th  width='150px' style='border-top:none;'><i>(Amount after VAT)</i></th></tr>" +
                "<tr class='th_second'><th  width='40px'>1</th><th  width='330px'>2</th><th  width='110px'>3</th><th  width='85px'>4</th><th  width='110px'>5</th><th  width='150px'>6=4x5</th><th  width='150px'>7</th><th  width='150px'>8 = (6 x 7)</th><th  width='150px'>9 = (6 + 8)</th></tr>" +
             "</thead><tbody><!-- body details -->" + detail + "<!-- Exchange --><tr><td></td><td style='text-align: center;height: 20px;'>"+ Exchange +"</td><td></td><td></td><td></td><td></td><td></td><td></td><td></td></tr></tbody>" +
             "</table>";

            // Summary table with column widths 60/11/7/11/11: label, amount before tax, rate, tax,
            // amount after tax. The 0%, 5% and 10% rates are fixed text, not read from data. The
            // last two rows span four columns so that only the final cell carries a value. A
            // second table then prints the amount in words twice, Vietnamese from TextTotalMoney
            // and English from TextTotalMoneyEn.
            html += "<table class='Details' style='width: 100%;border-collapse: collapse;'>" +
                 "<tbody><tr>" +
                 "<td colspan='5' style='height:25px;border-top:none'></td>" +
                 " </tr> " +
                 "<tr><td style='width: 60%;padding:8px;border-top:none;'>Hàng hóa dịch vụ không tính thuế GTGT <i>(Total amount not subject to VAT)</i></td><td style='width: 11%;border-top:none;text-align: right;'>"+ AmountNoTax + "</td>" +
                 "<td style='width: 7%;border-top:none;text-align: right;'></td>" +
                 "<td style='width: 11%;border-top:none;text-align: right;'></td>" +
                 "<td style='width: 11%;border-top:none;text-align: right;'>"+ AmountNo + "</td></tr>" +

                 "<tr><td style='width: 60%;padding:8px;'>Hàng hóa dịch vụ chịu thuế GTGT 0% <i>(Total amount subject to 0% VAT)</i></td>" +
                 "<td style='text-align: right;'>"+ AmountNoTax0 + "</td>" +
                 "<td style='text-align: right;'>0%</td>" +
                 "<td></td>" +
                 "<td style='text-align: right;'>"+ Amount0 + "</td>" +
                 "</tr>" +

                 "<tr><td style='width: 60%;padding:8px;'>Hàng hóa dịch vụ chịu thuế GTGT 5% <i>(Total amount subject to 5% VAT)</i></td>" +
                 "<td style='text-align: right;'>" + AmountNoTax5 + "</td>" +
                 "<td style='text-align: right;'>5%</td>" +
                 "<td style='text-align: right;'>" + AmountTax5 + "</td>" +
                 "<td style='text-align: right;'>" + Amount5 + "</td>" +
                 "</tr>" +

                 "<tr><td style='width: 60%;padding:8px;'>Hàng hóa dịch vụ chịu thuế GTGT 10% <i>(Total amount subject to 10% VAT)</i></td>" +
                 "<td style='text-align: right;'>" + AmountNoTax10 + "</td>" +
                 "<td style='text-align: right;'>10%</td>" +
                 "<td style='text-align: right;'>" + AmountTax10 + "</td>" +
                 "<td style='text-align: right;'>" + Amount10 + "</td>" +
                 "</tr>" +

                 "<tr><td style='width: 60%;padding:8px;'>Tổng cộng <i>(Total)</i></td>" +
                 "<td style='text-align: right;'>" + TotalMoneyNoTax + "</td>" +
                 "<td style='text-align: right;'></td>" +
                 "<td style='text-align: right;'>" + MoneyTax + "</td>" +
                 "<td style='text-align: right;'>" + TotalMoney + "</td>" +
                 "</tr>" +

                 "<tr ><td colspan='4' style='width: 60%;padding:8px;border-right: none'>Các khoản Hãng hàng không thu hộ (Thuế, phí khác)<i>(Authorised Collection)</i>:</td>" +
                 "<td style='text-align: right;'>" + AuthorisedCollection + "</td>" +
                 "</tr>" +

                 "<tr ><td colspan='4' style='width: 60%;padding:8px;border-right: none'>Tổng cộng tiền thanh toán <i>(Grand total):</i></td>" +
                 "<td style='text-align: right;'>" + Total + "</td>" +
                 "</tr>" +

                 "            </tbody></table>" +

                 "          <table class='Details'><tbody><tr><td style='padding: 8px;border-right: none;border-top: none;width: 40%;'><label>Số tiền viết bằng chữ:</label></td><td style='border-left:none; border-top: none; '>" + TextTotalMoney + "</td></tr>" +
                 "<tr><td style='padding: 8px;border-right: none;border-top: none;width: 40%;'><label><i>(Amount in words)</i>:</label></td><td style='border-left:none; border-top: none; '>" + TextTotalMoneyEn + "</td></tr></tbody>" +
                 "</table>";
            // Same signature table as the simple layout: the buyer box is optional and the seller
            // box is always drawn.
            html += "<!-- Signal --><table style='width: 100%;margin-top:30px;'>" +
                 "<tr>" +
                 "<td style='width: 35%;'><p style='text-align: center;'><b>Người mua hàng</b> <i><b>(Buyer)</b></i></p></td>" +
                 "<td style='width: 30%;'></td>" +
                 "<td style='width: 35%;'><p style='text-align: center;'><b>Người bán hàng</b> <i><b>(Seller)</b></i></p></td>" +
                 "</tr>" +
                 "<tr>" +
                  "<td >" + customer_check + "</td>" +
                  "<td></td>" +
                  "<td><div class='bg_check' style='border: 1px solid red; padding: 5px;color: red;'><p>" + CompanySign + "</p><p>Ký " + DateofInvoice + "</p></div></td>" +
                 "</tr>" +
                 "</table>";
            // Status lines are printed raw, one centred paragraph each, the same as in the simple
            // layout.
            html += "<!-- Status Invoice  --> <div style='text-align: center;'><p>" + IvoiceCode + "</p></div> <div style='text-align: center;'><p>" + StatusInvoice + "</p></div> <div style='text-align: center;'><p>" + IsConvert + "</p></div>";
            // Footer
            html += "<!-- footer --><div style='clear: both; font-size: 11px; font-style: italic; text-align: center; border-top: 1px dashed #000; width: 100%;'>Cung cấp giải pháp hóa đơn điện tử: Example Solutions JSC, MST:0100000000, website:https://einvoice.example, hotline: 1900 0000 - 1900 0000</div></div></div> </div></body></html>";
            // Returns the finished page string without displaying or storing it.
            return html;
        }

    }
}
