/*
 * Turns invoice data held in a DataSet into a complete standalone HTML page, in one of two fixed
 * layouts: a sales invoice / receipt form with a short other-fees block, and a VAT invoice form
 * with ticket and service-charge subtotals. Both layout methods first pass the dataset through
 * EncodeForHtml, which returns an HTML-encoded copy, so the caller's dataset is not modified. They
 * then read line items from every row of the IvoiceDetail table and header fields from row 0 of
 * the Ivoice and CusivoiceTempt tables, and concatenate them into markup. Apart from the img_check
 * value used in the stylesheet, the two methods share no state, and each returns the whole
 * document as one string.
 */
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
        /// Returns a copy of source in which every stored string value is HTML-encoded, so the
        /// layout methods can place field values directly into markup. Non-string columns such as
        /// numbers and dates are not changed, and their ToString output appears as it is. Encoding
        /// happens only here, so a second encoding on top would show up on screen: "A &amp; B"
        /// becomes "A &amp;amp; B", and encoding that again gives "A &amp;amp;amp; B", which the
        /// browser displays as "A &amp;amp; B".
        /// </summary>
        private static System.Data.DataSet EncodeForHtml(System.Data.DataSet source)
        {
            // Copy clones both the schema and the data, so every row edited below belongs to the
            // copy and the caller's dataset keeps its original values.
            var copy = source.Copy();
            // Values are rewritten one column and one table at a time. With constraints enforced,
            // a child value already encoded while its parent value is not yet encoded could fail a
            // foreign-key check partway through, so checks are turned off on the copy.
            copy.EnforceConstraints = false;
            // Every table is visited, so each string field any layout reads arrives already
            // encoded, whichever table it comes from.
            foreach (System.Data.DataTable table in copy.Tables)
            {
                foreach (System.Data.DataColumn column in table.Columns)
                {
                    // Only plain string columns are rewritten. Other types cannot hold encoded
                    // text, and a computed column (non-empty Expression) cannot be assigned; its
                    // value is recalculated from the columns it reads.
                    if (column.DataType != typeof(string) || !string.IsNullOrEmpty(column.Expression)) continue;
                    // A column loaded as read-only would reject the assignment below with a
                    // ReadOnlyException, so the flag is cleared on the copy first.
                    column.ReadOnly = false;
                    // Encoding can grow a value past its declared MaxLength, for example "&" (1
                    // char) becomes "&amp;" (5 chars). The limit is lifted so the assignment does
                    // not throw.
                    column.MaxLength = -1;
                    // Each row of the table is rewritten in place. The column settings changed
                    // above apply to all of these rows.
                    foreach (System.Data.DataRow row in table.Rows)
                    {
                        // The current values of a deleted row cannot be read: indexing the row
                        // throws DeletedRowInaccessibleException. Such rows are skipped, and no
                        // layout prints them.
                        if (row.RowState == System.Data.DataRowState.Deleted) continue;
                        // A DBNull value makes the cast return null, so the field stays DBNull. An
                        // empty string encodes to itself and is written back unchanged.
                        var value = row[column] as string;
                        if (value != null) row[column] = System.Net.WebUtility.HtmlEncode(value);
                    }
                }
            }
            return copy;
        }

        /// <summary>
        /// Builds the sales invoice / receipt layout. The buyer flag controls whether the buyer
        /// signature cell shows a red signed box. The tables IvoiceDetail, Ivoice and
        /// CusivoiceTempt must exist, Ivoice and CusivoiceTempt need at least one row (only row 0
        /// is read), and every named column must exist. A missing table makes the Tables indexer
        /// return null and the call fails with NullReferenceException. An empty header table throws
        /// IndexOutOfRangeException, and a missing column throws ArgumentException.
        /// </summary>
        private string BuildTicketInvoiceHtml(System.Data.DataSet dataset, bool buyer)
        {
            // The parameter is replaced with the encoded copy. Every later read, including the
            // ones placed inline in the markup, therefore sees encoded values.
            dataset = EncodeForHtml(dataset);
            // khoanMuc collects one table row per detail row, in the table's own row order. With
            // no detail rows it stays empty, and the table body then holds only the exchange-rate
            // row.
            var khoanMuc = "";
            for (int i = 0; i < dataset.Tables["IvoiceDetail"].Rows.Count; i++)
            {
                // The six cells match the six header columns. STT and Amount are printed as
                // stored: the "6=4x5" heading is only a label, and no product of Quantity and
                // Price is computed here. A DBNull value formats as an empty cell.
                khoanMuc = khoanMuc +
                 string.Format("<tr><td style='text-align: center;'>{0}</td>" +
                                "<td>" +
                                "<div>{1}</div>" +
                                "</td>" +
                                "<td style='text-align: center;'>{2}</td>" +
                                "<td style='text-align: center;'>{3}</td>" +
                                "<td style='text-align: right;'>{4}</td>" +
                                "<td style='text-align: right;'>{5}</td></tr>",
                                dataset.Tables["IvoiceDetail"].Rows[i]["STT"],
                                dataset.Tables["IvoiceDetail"].Rows[i]["ProductName"],
                                dataset.Tables["IvoiceDetail"].Rows[i]["Unit"],
                                dataset.Tables["IvoiceDetail"].Rows[i]["Quantity"],
                                dataset.Tables["IvoiceDetail"].Rows[i]["Price"],
                                dataset.Tables["IvoiceDetail"].Rows[i]["Amount"]
                                );
            }

            // Joins the account number and bank name with a space. For example, AccBank "0123" and
            // Bank "ABC" give "0123 ABC". A DBNull Bank gives "0123 " because DBNull concatenates
            // as empty text. This value fills the buyer's account line, {9} in the party block.
            var acc_bank = dataset.Tables["Ivoice"].Rows[0]["AccBank"] + " " + dataset.Tables["Ivoice"].Rows[0]["Bank"];
            // factName is the buyer's company from the Ivoice row and appears only in the buyer
            // signature box. The seller name in the party block comes from CusivoiceTempt instead.
            var factName = dataset.Tables["Ivoice"].Rows[0]["CompanyName"].ToString();
            var sign_date = dataset.Tables["Ivoice"].Rows[0]["DateofSign"].ToString();
            // The seller signature box shows CompanySign with DateofInvoice as its signing date.
            // DateofSign is used only in the buyer box.
            var companySign = dataset.Tables["CusivoiceTempt"].Rows[0]["CompanySign"].ToString();
            var dateofInvoice = dataset.Tables["Ivoice"].Rows[0]["DateofInvoice"].ToString();
            // These three values are printed unformatted, each on its own centered line below the
            // signature table. Whatever ToString returns for their column types is what appears.
            var ivoiceCode = dataset.Tables["Ivoice"].Rows[0]["IvoiceCode"].ToString();
            var statusInvoice = dataset.Tables["Ivoice"].Rows[0]["StatusInvoice"].ToString();
            var isConvert = dataset.Tables["Ivoice"].Rows[0]["IsConvert"].ToString();

            // When buyer is false this stays empty. The buyer cell is still written, so the
            // signature table keeps its three columns and the seller box stays on the right.
            var buyercontent = "";
            if (buyer)
            {
                // The bg_check class draws img_check at the right of this red box. factName and
                // sign_date are already encoded by EncodeForHtml.
                buyercontent = "<div class='bg_check' style = 'border: 1px solid red; padding: 5px;color: red;' >" +
                                "<p > ký bởi: " + factName + " </p >" +
                                "<p > " + sign_date + " </p >" +
                                "</div >";
            }

            // The inline stylesheet puts img_check directly inside the CSS url(). It is the one
            // inserted value that does not come from the encoded dataset. The td rule removes top
            // borders so that stacked cells in the collapsed Details table show a single line
            // between rows.
            var html = "<!DOCTYPE html> <html><head> <meta charset='UTF-8'> <style> " +
                       "i{font-size: 13px;font-weight: normal;} p{font-size: 15px;} " +
                       ".Details>tbody>tr>td,.Details>tfoot>tr>td,th{font-size: 15px;border: 1px solid black;padding-top: 5px;} " +
                       ".th_second th, td{border-top: none;} .Details{width: 100%;border-collapse: collapse;} .bg_check{background-image: url(" + img_check + ");background-repeat: no-repeat;background-position: right center;}</style> </head>";

            // Opens the 827px outer div, which stays open until the footer. The header is a
            // borderless three-cell table: an empty left cell, the centered titles with the
            // invoice date, and a right cell with form code, serial symbol and invoice number. The
            // lowercase "ivoice" lookup still works because DataTableCollection falls back to a
            // case-insensitive match when no exact name exists, as long as only one table matches
            // that way.
            html += "<body style='font-family: Arial, Helvetica, sans-serif;'>" +
                     "<div style='width: 827px;margin: 0 auto; border:1px solid black; padding-right: 18px;padding-top:20px;'>" +
                     "<table><tr><td style='border: none;width: 20%;' >" +
                     "<div style='text-align: right;padding-top: 10px;'>" +
                     "</div>" +
                     "</td>" +
                     "<td style='border: none;width: 45%;'>" +
                     "<div style='text-align: center;'>" +
                     "<h3 style='margin-bottom: 0px;font-size: 20px'> HÓA ĐƠN GIÁ TRỊ GIA TĂNG</h3>" +
                     "<h3 style='margin-bottom: 0px;font-size: 13px'>PHIẾU THU TIỀN CƯỚC VẬN CHUYỂN - PHIẾU PHỤ THU DỊCH VỤ</h3>" +
                     "<h3 style='margin: 0px;font-size: 20px'><i>(SALES INVOICE/ RECEIPT)</i></h3>" +
                       "<p style='font-size: 13px'>(HÓA ĐƠN CHUYỂN ĐỔI TỪ HÓA ĐƠN ĐIỆN TỬ)</p>" +
                     "<p>" + dataset.Tables["ivoice"].Rows[0]["DateofInvoice"] + "</p>" +
                     "</div>" +
                     "</td>" +
                     "<td style='border: none;width: 25%;'>" +
                     "<div >" +
                     "<p>Mẫu số <i>(Form)</i>: <b>" + dataset.Tables["CusivoiceTempt"].Rows[0]["TemptCode"] + "</b></p>" +
                     "<p > Ký hiệu <i>(Serial)</i>: " +
                     " <b>" + dataset.Tables["CusivoiceTempt"].Rows[0]["Symbol"] + "</b> " +
                     "</p>" +
                     "<p > " +
                     "Số <i>(No)</i>: <b>" + dataset.Tables["Ivoice"].Rows[0]["InvoiceNumber"] + "</b>" +
                     "</p>" +
                     "</div>" +
                     "</td>" +
                     "</tr> </table>";

            // Seller details come from row 0 of CusivoiceTempt and buyer details from row 0 of
            // Ivoice. The placeholders {0} to {10} take the eleven arguments in order. The outer
            // margin div opened here is left open and is closed by the footer.
            html += string.Format("<div style='margin-top: 80px; margin-left: 20px;'>" +
                                      "<div>" +
                                          "<p>Đơn vị bán hàng <i>(Seller's name)</i>: {0}</p>" +
                                          "<p>Mã số thuế <i>(Tax code)</i>: {1}</p>" +
                                          "<p>Địa chỉ <i>(Address)</i>: {2}</p>" +
                                          "<p>Điện thoại <i>(Tel) </i>: {3}</p>" +
                                          "<p>Số tài khoản <i>(A/c No.)</i>: {4}</p>" +
                                          "<hr>" +
                                      "</div> " +
                                      "<div>" +
                                          "<p>Họ tên người mua hàng <i>(Buyer's name)</i>: {5}</p>" +
                                          "<p>Tên đơn vị <i>(Company)</i>: {6}</p>" +
                                          "<p>Mã số thuế <i>(Tax code)</i>: {7}</p>" +
                                          "<p>Địa chỉ <i>(Address) </i>: {8}</p>" +
                                          "<p>Số tài khoản <i>(A/c No.)</i>: {9}</p>" +
                                          "<p>Hình thức thanh toán <i>(Payment method)</i>: {10}</p>" +
                                      "</div>",
                                  dataset.Tables["CusivoiceTempt"].Rows[0]["CompanyName"],
                                  dataset.Tables["CusivoiceTempt"].Rows[0]["Taxcode"],
                                  dataset.Tables["CusivoiceTempt"].Rows[0]["Address"],
                                  dataset.Tables["CusivoiceTempt"].Rows[0]["PhoneNumber"],
                                  dataset.Tables["CusivoiceTempt"].Rows[0]["AccBank"],
                                  dataset.Tables["Ivoice"].Rows[0]["ContractName"],
                                  dataset.Tables["Ivoice"].Rows[0]["CompanyName"],
                                  dataset.Tables["Ivoice"].Rows[0]["CompanyTaxcode"],
                                  dataset.Tables["Ivoice"].Rows[0]["CompanyAdd"],
                                  acc_bank,
                                  dataset.Tables["Ivoice"].Rows[0]["PaymentTerm"]);

            // The details table has two header rows, the second numbering the columns 1 to 6.
            // After the line items, one extra body row puts ExchangeRate under Description. Every
            // footer row spans six columns in total (5+1, 2+3+1, 6, 2+4, 2+4, 5+1, 2+4), matching
            // the header, so the colspans must change together if a column is added. The totals,
            // VAT, other taxes and charges, and amount in words are printed as stored. The div
            // wrapping the table is left open.
            html += " <!-- Details -->" +
                    "<div><table class='Details' style='border-collapse: collapse;'>" +
                    "<thead>" +
                      "<tr>" +
                      "<th style='border-spacing: 0px;'  width='40px'>STT<br><i>(No.)</i></th>" +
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
                      "<th  width='150px'>6=4x5</th>" +
                      "</tr></thead>" +
                    "<tbody>" + khoanMuc +
                    "<!-- Exchange -->" +
                    "<tr><td></td>" +
                     "<td style='text-align: center;height: 20px;'>" +
                         dataset.Tables["Ivoice"].Rows[0]["ExchangeRate"] +
                     "</td>" +
                    "<td></td>" +
                    "<td></td>" +
                    "<td></td>" +
                    "<td></td></tr></tbody>" +

                    "<tfoot><tr style='border-top: 1px solid #000; border-bottom: 1px solid #000; border-right: none; background-color: #0001'>" +
                    "<td colspan='5' style='padding: 8px;text-align: right;'><label>Cộng tiền hàng<i>(Total)</i>: </label></td>" +
                    "<td colspan='1' style='text-align: right'><label  style='width: 100%;'>" + dataset.Tables["Ivoice"].Rows[0]["TotalMoneyNoTax"] + "</label></td></tr>" +
                    "<tr style='border-bottom: 1px solid #000; background-color: #0001'>" +
                    "<td colspan='2' style='padding: 5px 0 5px 8px;border-right: none;'><label  style='display: block; float: left'>Thuế suất GTGT <i>(VAT rate)</i>: " + dataset.Tables["Ivoice"].Rows[0]["Tax"] + "</label>" +
                    "</td>" +
                    "<td colspan='3' style='text-align: right;border-left: none;padding: 8px'><label>Tiền thuế GTGT <i>(VAT amount)</i>: </label></td>" +
                    "<td style='text-align: right'><label  style='width: 100%;'>" + dataset.Tables["Ivoice"].Rows[0]["MoneyTax"] + "</label></td>" +
                    "</tr>" +
                    "<!-- OtherTax-->" +
                    "<tr style='border-bottom: 1px solid #000; '><td colspan='6' style='padding: 5px 0 5px 8px'><label>3. Phí khác <i>(Other fee)</i>: </label></td></tr>" +
                    "<tr style='border-bottom: 1px solid #000; '>" +
                    "<td colspan='2' style='padding: 5px 0 5px 8px;text-align: center;border-right:none'><label>3.1 - Thuế khác <i>(Other taxes)</i>: </label></td>" +
                    "<td colspan='4' style='text-align: right;border-left:none'>" + dataset.Tables["Ivoice"].Rows[0]["OtherTax"] + "</td> </tr>" +
                    "<tr style='border-bottom: 1px solid #000; '>" +
                    "<td colspan='2' style='padding: 5px 0 5px 8px;text-align: center;border-right:none'><label>3.2 - Phí khác <i>(Other free)</i>: </label></td>" +
                    "<td colspan='4' style='text-align: right;border-left:none'>" + dataset.Tables["Ivoice"].Rows[0]["OtherCharges"] + "</td> </tr>" +

                    "<tr style='border-top: 1px solid #000; border-bottom: 1px solid #000; border-right: none; background-color: #0001'>" +
                    "<td colspan='5' style='padding: 8px;border-right:none'><label>Tổng cộng tiền thanh toán<i>(Total payment)</i>:</label></td>" +
                    "<td style='text-align: right;border-left:none'>" + dataset.Tables["Ivoice"].Rows[0]["TotalMoney"] + "</td>" +
                    "</tr>" +
                    "<tr style='background-color: #0001'>" +
                    "<td colspan='2' style='padding: 8px;border-right: none;'><label >Số tiền viết bằng chữ <i>(Amount in words)</i>:</label></td>" +
                    "<td colspan='4'style=' border-left: none;'>" + dataset.Tables["Ivoice"].Rows[0]["TextTotalMoney"] + "</td>" +
                    "</tr></tfoot>" +
                    "</table>";

            // Three-column signature table: buyer on the left, an empty 30% gap, seller on the
            // right. The seller box is always drawn. The buyer box appears only when buyercontent
            // was filled.
            html += "<!-- Signal -->" +
                    "<table style='width: 100%;margin-top:30px;'>" +
                    "<tr><td style='width: 35%;'>" +
                    "<p style='text-align: center;'><b>Người mua hàng</b> <i><b>(Buyer)</b></i></p>" +
                    "</td>" +
                    "<td style='width: 30%;'></td>" +
                    "<td style='width: 35%;'>" +
                    "<p style='text-align: center;'><b>Người bán hàng</b> <i><b>(Seller)</b></i></p>" +
                    "</td></tr><tr><td >" +
                     buyercontent
                   + "</td>" +
                   "<td></td><td>" +
                    "<div class='bg_check' style='border: 1px solid red; padding: 5px;color: red;'>" +
                        "<p>" + companySign + "</p><p>Ký " + dateofInvoice + "</p>" +
                    "</div>" +
                   "</td>" +
                   "</tr></table>";

            // Appends the invoice code, status and conversion flag as centered paragraphs. The
            // footer that follows closes the open divs.
            html += "<!-- Status Invoice  -->" +
                    " <div style='text-align: center;'><p>" + ivoiceCode + "</p></div> " +
                    "<div style='text-align: center;'><p>" + statusInvoice + "</p></div> " +
                    "<div style='text-align: center;'><p>" + isConvert + "</p></div>";

            // phần footer của hóa đơn

            html += "<!-- footer -->" +
                        "<div style='clear: both; font-size: 11px; font-style: italic; text-align: center; border-top: 1px dashed #000; width: 100%;'>" +
                            "Cung cấp giải pháp hóa đơn điện tử: Example Software JSC, MST:0000000000, website:https://einvoice.example, hotline: 1900 0000 - 1900 0000" +
                        "</div>" +
                    "</div>" +
                   "</div>" +
                  " </div>" +
                    "</body></html>";

            // By this point the footer has closed its own div and then, in order, the details div,
            // the party-info div and the 827px outer div. Any new section that opens a div without
            // closing it must be matched by another closing tag there.
            return html;
        }

        /// <summary>
        /// Builds the VAT invoice layout. It has the same table, row-0 and column requirements and
        /// the same failure modes as the receipt layout, and it also needs the Ivoice columns
        /// Othertax, ServiceCharge, ServiceTax, ServiceAmountTax, TotalServiceAmount and
        /// TotalAmount. Only the heading and the totals section of the details table differ from
        /// the receipt layout.
        /// </summary>
        private string BuildVatInvoiceHtml(System.Data.DataSet dataset, bool buyer)
        {
            // As in the receipt layout, all reads below use the encoded copy, and the caller's
            // dataset is not changed.
            dataset = EncodeForHtml(dataset);
            var acc_bank = dataset.Tables["Ivoice"].Rows[0]["AccBank"] + " " + dataset.Tables["Ivoice"].Rows[0]["Bank"];
            // The totals-section values are read up front as strings. ToString turns DBNull into
            // empty text, so a missing amount shows as a blank cell rather than an error.
            var TextTotalMoney = dataset.Tables["Ivoice"].Rows[0]["TextTotalMoney"].ToString();
            // This lookup uses "Othertax", while the receipt layout uses "OtherTax".
            // DataColumnCollection falls back to a case-insensitive match when no exact name
            // exists, so both find the same column as long as exactly one column matches that way.
            var Othertax = dataset.Tables["Ivoice"].Rows[0]["Othertax"].ToString();
            var tongTienVe = dataset.Tables["Ivoice"].Rows[0]["TotalMoney"].ToString();
            var OtherCharges = dataset.Tables["Ivoice"].Rows[0]["OtherCharges"].ToString();
            var ServiceCharge = dataset.Tables["Ivoice"].Rows[0]["ServiceCharge"].ToString();
            var ServiceTax = dataset.Tables["Ivoice"].Rows[0]["ServiceTax"].ToString();
            var ServiceAmountTax = dataset.Tables["Ivoice"].Rows[0]["ServiceAmountTax"].ToString();
            var TotalServiceAmount = dataset.Tables["Ivoice"].Rows[0]["TotalServiceAmount"].ToString();
            var TotalAmount = dataset.Tables["Ivoice"].Rows[0]["TotalAmount"].ToString();

            // The line items are built as in the receipt layout: one six-cell row per detail row,
            // values as stored, and an empty string when there are no details.
            var khoanMuc = "";
            for (int i = 0; i < dataset.Tables["IvoiceDetail"].Rows.Count; i++)
            {
                khoanMuc = khoanMuc +
                 string.Format("<tr><td style='text-align: center;'>{0}</td>" +
                                "<td>" +
                                "<div>{1}</div>" +
                                "</td>" +
                                "<td style='text-align: center;'>{2}</td>" +
                                "<td style='text-align: center;'>{3}</td>" +
                                "<td style='text-align: right;'>{4}</td>" +
                                "<td style='text-align: right;'>{5}</td></tr>",
                                dataset.Tables["IvoiceDetail"].Rows[i]["STT"],
                                dataset.Tables["IvoiceDetail"].Rows[i]["ProductName"],
                                dataset.Tables["IvoiceDetail"].Rows[i]["Unit"],
                                dataset.Tables["IvoiceDetail"].Rows[i]["Quantity"],
                                dataset.Tables["IvoiceDetail"].Rows[i]["Price"],
                                dataset.Tables["IvoiceDetail"].Rows[i]["Amount"]
                                );
            }

            // These signature and status values match the receipt layout. factName is the buyer's
            // company, and the seller box pairs CompanySign with DateofInvoice.
            var factName = dataset.Tables["Ivoice"].Rows[0]["CompanyName"].ToString();
            var sign_date = dataset.Tables["Ivoice"].Rows[0]["DateofSign"].ToString();
            var companySign = dataset.Tables["CusivoiceTempt"].Rows[0]["CompanySign"].ToString();
            var dateofInvoice = dataset.Tables["Ivoice"].Rows[0]["DateofInvoice"].ToString();
            var ivoiceCode = dataset.Tables["Ivoice"].Rows[0]["IvoiceCode"].ToString();
            var statusInvoice = dataset.Tables["Ivoice"].Rows[0]["StatusInvoice"].ToString();
            var isConvert = dataset.Tables["Ivoice"].Rows[0]["IsConvert"].ToString();

            // Left empty when buyer is false. The empty cell keeps the seller box in the right
            // column.
            var buyercontent = "";
            if (buyer)
            {
                buyercontent = "<div class='bg_check' style = 'border: 1px solid red; padding: 5px;color: red;' >" +
                                "<p > ký bởi: " + factName + " </p >" +
                                "<p > " + sign_date + " </p >" +
                                "</div >";
            }

            // This stylesheet repeats the receipt layout's stylesheet exactly, so a style change
            // has to be made in both methods for the two layouts to stay alike.
            var html = "<!DOCTYPE html> <html><head> <meta charset='UTF-8'> <style> " +
                       "i{font-size: 13px;font-weight: normal;} p{font-size: 15px;} " +
                       ".Details>tbody>tr>td,.Details>tfoot>tr>td,th{font-size: 15px;border: 1px solid black;padding-top: 5px;} " +
                       ".th_second th, td{border-top: none;} .Details{width: 100%;border-collapse: collapse;} .bg_check{background-image: url(" + img_check + ");background-repeat: no-repeat;background-position: right center;}</style> </head>";

            // Unlike the receipt layout, the heading shows only the VAT INVOICE subtitle, without
            // the receipt subtitle or the conversion note. "ivoice" again resolves through the
            // case-insensitive table lookup.
            html += "<body style='font-family: Arial, Helvetica, sans-serif;'>" +
                     "<div style='width: 827px;margin: 0 auto; border:1px solid black; padding-right: 18px;padding-top:20px;'>" +
                     "<table><tr><td style='border: none;width: 20%;' >" +
                     "<div style='text-align: right;padding-top: 10px;'>" +
                     "</div>" +
                     "</td>" +
                     "<td style='border: none;width: 45%;'>" +
                     "<div style='text-align: center;'>" +
                     "<h3 style='margin-bottom: 0px;font-size: 20px'> HÓA ĐƠN GIÁ TRỊ GIA TĂNG</h3>" +
                     "<h3 style='margin: 0px;font-size: 20px'><i>(VAT INVOICE)</i></h3>" +
                     "<p>" + dataset.Tables["ivoice"].Rows[0]["DateofInvoice"] + "</p>" +
                     "</div>" +
                     "</td>" +
                     "<td style='border: none;width: 25%;'>" +
                     "<div >" +
                     "<p>Mẫu số <i>(Form)</i>: <b>" + dataset.Tables["CusivoiceTempt"].Rows[0]["TemptCode"] + "</b></p>" +
                     "<p > Ký hiệu <i>(Serial)</i>: " +
                     " <b>" + dataset.Tables["CusivoiceTempt"].Rows[0]["Symbol"] + "</b> " +
                     "</p>" +
                     "<p > " +
                     "Số <i>(No)</i>: <b>" + dataset.Tables["Ivoice"].Rows[0]["InvoiceNumber"] + "</b>" +
                     "</p>" +
                     "</div>" +
                     "</td>" +
                     "</tr> </table>";

            // Same party block as the receipt layout: seller from CusivoiceTempt, buyer from
            // Ivoice, with acc_bank filling {9}.
            html += string.Format("<div style='margin-top: 80px; margin-left: 20px;'>" +
                                      "<div>" +
                                          "<p>Đơn vị bán hàng <i>(Seller's name)</i>: {0}</p>" +
                                          "<p>Mã số thuế <i>(Tax code)</i>: {1}</p>" +
                                          "<p>Địa chỉ <i>(Address)</i>: {2}</p>" +
                                          "<p>Điện thoại <i>(Tel) </i>: {3}</p>" +
                                          "<p>Số tài khoản <i>(A/c No.)</i>: {4}</p>" +
                                          "<hr>" +
                                      "</div> " +
                                      "<div>" +
                                          "<p>Họ tên người mua hàng <i>(Buyer's name)</i>: {5}</p>" +
                                          "<p>Tên đơn vị <i>(Company)</i>: {6}</p>" +
                                          "<p>Mã số thuế <i>(Tax code)</i>: {7}</p>" +
                                          "<p>Địa chỉ <i>(Address) </i>: {8}</p>" +
                                          "<p>Số tài khoản <i>(A/c No.)</i>: {9}</p>" +
                                          "<p>Hình thức thanh toán <i>(Payment method)</i>: {10}</p>" +
                                      "</div>",
                                  dataset.Tables["CusivoiceTempt"].Rows[0]["CompanyName"],
                                  dataset.Tables["CusivoiceTempt"].Rows[0]["Taxcode"],
                                  dataset.Tables["CusivoiceTempt"].Rows[0]["Address"],
                                  dataset.Tables["CusivoiceTempt"].Rows[0]["PhoneNumber"],
                                  dataset.Tables["CusivoiceTempt"].Rows[0]["AccBank"],
                                  dataset.Tables["Ivoice"].Rows[0]["ContractName"],
                                  dataset.Tables["Ivoice"].Rows[0]["CompanyName"],
                                  dataset.Tables["Ivoice"].Rows[0]["CompanyTaxcode"],
                                  dataset.Tables["Ivoice"].Rows[0]["CompanyAdd"],
                                  acc_bank,
                                  dataset.Tables["Ivoice"].Rows[0]["PaymentTerm"]);

            html += " <!-- Details -->" +
                    "<div><table class='Details' style='border-collapse: collapse;'>" +
                    "<thead>" +
                      "<tr>" +
                      "<th style='border-spacing: 0px;'  width='40px'>STT<br><i>(No.)</i></th>" +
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
                      "<th  width='150px'>6=4x5</th>" +
                      "</tr></thead>" +
                    "<tbody>" + khoanMuc +
                    "<!-- Exchange -->" +
                    "<tr><td></td>" +
                     "<td style='text-align: center;height: 20px;'>" +
                         dataset.Tables["Ivoice"].Rows[0]["ExchangeRate"] +
                     "</td>" +
                    "<td></td>" +
                    "<td></td>" +
                    "<td></td>" +
                    "<td></td></tr></tbody>" +

                    "<tfoot><tr style='border-top: 1px solid #000; border-bottom: 1px solid #000; border-right: none; background-color: #0001'>" +
                    "<td colspan='5' style='padding: 8px;text-align: right;'><label>Cộng tiền hàng<i>(Total)</i>: </label></td>" +
                    "<td colspan='1' style='text-align: right'><label  style='width: 100%;'>" + dataset.Tables["Ivoice"].Rows[0]["TotalMoneyNoTax"] + "</label></td></tr>" +
                    "<tr style='border-bottom: 1px solid #000; background-color: #0001'>" +
                    "<td colspan='2' style='padding: 5px 0 5px 8px;border-right: none;'><label  style='display: block; float: left'>Thuế suất GTGT <i>(VAT rate)</i>: " + dataset.Tables["Ivoice"].Rows[0]["Tax"] + "</label>" +
                    "</td>" +
                    "<td colspan='3' style='text-align: right;border-left: none;padding: 8px'><label>Tiền thuế GTGT <i>(VAT amount)</i>: </label></td>" +
                    "<td style='text-align: right'><label  style='width: 100%;'>" + dataset.Tables["Ivoice"].Rows[0]["MoneyTax"] + "</label></td>" +
                    "</tr>" +

                    "<!-- OtherTax header -->" +
                    "<tr ><td colspan='6' style='padding: 5px 0 5px 20px;'><label>1.3. Thuế phí khác <i>(Other Tax Charge)</i></label></td></tr>" +
                    "<!-- OtherTax -->" +
                    "<tr ><td colspan='2' style='padding: 5px 0 5px 50px;border-right: none'><label>1.3.1 - Thuế khác <i>(Other taxes)</i>: </label></td>" +
                    "<td colspan='4' style='text-align: right;border-left: none'>" + Othertax + "</td></tr>" +
                    "<tr><td colspan='2' style='padding: 5px 0 5px 50px;border-right: none'><label>1.3.2 - Phí khác <i>(Other Charges)</i>: </label></td>" +
                    "<td colspan='4' style='text-align: right;border-left: none'>" + OtherCharges + "</td></tr>" +

                    "<!-- OtherTax -->" +
                    "<tr ><td colspan='2' style='padding: 5px 0 5px 20px;border-right: none'><label><b>1.4 Tổng tiền vé (1.1 + 1.2 + 1.3) :</b></label></td>" +
                    "<td colspan='4' style='text-align: right;border-left: none;border-bottom: none'>" + tongTienVe + "</td></tr>" +

                    "<!-- 2.0 -->" +
                     "<tr ><td colspan='6' style='padding: 5px 0 5px 20px;'><label><b>2. Phí xuất vé <i><b>(Service Charge)</b></i>:</b></label></td></tr>" +
                    "<tr style='border-bottom: 1px solid #000; '>" +
                    "<td colspan='2' style='padding: 5px 0 5px 50px;border-right: none'><label>2.1 Phí xuất vé <i>(Service Charge)</i>: </label></td>" +
                    "<td colspan='4' style='text-align: right;border-left: none'>" + ServiceCharge + "</td></tr>" +
                    "<tr style='border-bottom: 1px solid #000; '>" +
                    "<td colspan='2' style='padding: 5px 0 5px 50px;border-right: none'><label>2.2 Thuế GTGT <i>(VAT rate)</i>: " +
                     ServiceTax + " </label></td>" +
                    "<td colspan='3' style='padding: 5px 0 5px 5px;border-left: none;border-right: none;text-align: right'><label>Tiền thuế GTGT <i>(VAT Amount)</i>: </label></td>" +
                    "<td colspan='1' style='text-align: right;border-left: none;'>" + ServiceAmountTax + "</td></tr>" +

                    "<tr><td colspan='2' style='padding: 5px 0 5px 50px;border-right: none'><label><b>2.3 Tổng tiền phí xuất vé (2.1 + 2.2) :</b></label></td>" +
                    "<td colspan='4' style='text-align: right;border-left: none'>" + TotalServiceAmount + "</td></tr>" +
                    "<tr><td colspan='4' style='padding: 5px 0 5px 50px;border-right: none'><label><b>Tổng số tiền thanh toán <i><b>(Equivalent amount paid)</b></i> (1.4 + 2.3):</b></label></td>" +
                    "<td colspan='2' style='text-align: right;border-left: none'>" + TotalAmount + "</td></tr>" +

                    "<tr ><td colspan='2' style='padding: 8px;border-right: none;'><label >Số tiền viết bằng chữ <i>(Amount in words)</i>:</label></td>" +
                    "<td colspan='4'style='border-left: none;'>" + TextTotalMoney + "</td>" +
                    "</tr></tfoot>" +
                    "</table>";

            // Same signature table as the receipt layout. Only the seller box is certain to
            // appear.
            html += "<!-- Signal -->" +
                    "<table style='width: 100%;margin-top:30px;'>" +
                    "<tr><td style='width: 35%;'>" +
                    "<p style='text-align: center;'><b>Người mua hàng</b> <i><b>(Buyer)</b></i></p>" +
                    "</td>" +
                    "<td style='width: 30%;'></td>" +
                    "<td style='width: 35%;'>" +
                    "<p style='text-align: center;'><b>Người bán hàng</b> <i><b>(Seller)</b></i></p>" +
                    "</td></tr><tr><td >" +
                     buyercontent
                   + "</td>" +
                   "<td></td><td>" +
                    "<div class='bg_check' style='border: 1px solid red; padding: 5px;color: red;'>" +
                        "<p>" + companySign + "</p><p>Ký " + dateofInvoice + "</p>" +
                    "</div>" +
                   "</td>" +
                   "</tr></table>";

            // Status lines as in the receipt layout. The footer appended next closes the same four
            // divs and ends the document.
            html += "<!-- Status Invoice  -->" +
                    " <div style='text-align: center;'><p>" + ivoiceCode + "</p></div> " +
                    "<div style='text-align: center;'><p>" + statusInvoice + "</p></div> " +
                    "<div style='text-align: center;'><p>" + isConvert + "</p></div>";

            // phần footer của hóa đơn

            html += "<!-- footer -->" +
                        "<div style='clear: both; font-size: 11px; font-style: italic; text-align: center; border-top: 1px dashed #000; width: 100%;'>" +
                            "Cung cấp giải pháp hóa đơn điện tử: Example Software JSC, MST:0000000000, website:https://einvoice.example, hotline: 1900 0000 - 1900 0000" +
                        "</div>" +
                    "</div>" +
                   "</div>" +
                  " </div>" +
                    "</body></html>";

            return html;
        }
    }
}
