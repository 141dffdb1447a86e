/*
 * Produces complete HTML invoice pages as strings from a DataSet, in two layouts: a water bill
 * that shows three copies side by side, and a single-copy VAT sales invoice with one row per item.
 * Both methods read row zero of CusivoiceTempt for seller and template data and row zero of Ivoice
 * for the invoice itself. Each value is passed through HtmlText and wrapped in fixed markup, from
 * the doctype to the closing html tag, so the order in which blocks are appended is their order on
 * the page. The buyer flag only decides whether the left signature cell gets a signed box, and
 * both layouts use the img_check field as the background image of those boxes. The sales invoice
 * also reads every row of IvoiceDetail and calls ContainColumn before any of its reads.
 */
using Einvoince.Domain;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Data;
using System.Net;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace BradaVio
{
    /// <summary>
    /// Interaction logic for ViewXMLOffline.xaml
    /// </summary>
    public partial class ViewXMLOffline : Window
    {
        #region BuildWaterBillHtml - HĐTD
        /// <summary>
        /// Builds the water-bill page as one HTML string. A full-width table has a single row
        /// holding three copies side by side, at 22%, 56% and 22% wide, which sum to 100%. The
        /// itemised meter table, signature boxes, status lines and footer sit in the middle copy.
        /// Only row zero of each table is read, so a table with no rows makes Rows[0] throw. A
        /// table name that is missing from the DataSet returns null, and the .Rows access then
        /// throws NullReferenceException.
        /// </summary>
        string BuildWaterBillHtml(DataSet dataset, bool buyer)
        {
            #region Cusivoice
            // Seller and template fields come from row zero of CusivoiceTempt. A DataRow lookup by
            // column name throws ArgumentException when the column is absent, so the table must
            // carry every column named in these reads.
            string CompanyName = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["CompanyName"]);
            string Taxcode = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Taxcode"]);
            string Address = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Address"]);
            string PhoneNumber = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["PhoneNumber"]);
            string AccBank = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["AccBank"]);
            string TemptCode = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["TemptCode"]);
            string Symbol = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Symbol"]);

            #endregion

            #region Ivoice
            // Everything below comes from row zero of Ivoice, except CompanySign, which is read
            // from CusivoiceTempt. Three date columns are read (DateOfInvoiceNT, DateOfInvoiceTN
            // and DateofInvoice), and each lands in a different place. The first heads the left
            // and right copies, the second sits under the middle copy's title, and the third
            // appears at the foot of both side copies and in the seller signature box.
            string InvoiceNumber = HtmlText(dataset.Tables["Ivoice"].Rows[0]["InvoiceNumber"]);
            string AccBank1 = HtmlText(dataset.Tables["Ivoice"].Rows[0]["AccBank"] + " " + dataset.Tables["Ivoice"].Rows[0]["Bank"]);
            string DateofInvoice = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DateOfInvoiceNT"]);
            string CompanyId = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyId"]);
            string ContractName = HtmlText(dataset.Tables["Ivoice"].Rows[0]["ContractName"]);
            string CompanyName1 = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyName"]);
            string CompanyTaxcode = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyTaxcode"]);
            // The ...Tong meter readings and the money totals fill the summary lists of both side
            // copies and the totals rows of the middle table. They are shown exactly as stored,
            // with no arithmetic here, so the totals match the per-category rows only if the data
            // does.
            string DauKyTong = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DauKyTong"]);
            string CuoiKyTong = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CuoiKyTong"]);
            string TieuThuTong = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TieuThuTong"]);
            string TotalMoneyNoTax = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TotalMoneyNoTax"]);
            string MoneyTax = HtmlText(dataset.Tables["Ivoice"].Rows[0]["MoneyTax"]);
            string PhiBaoVeMoiTruong = HtmlText(dataset.Tables["Ivoice"].Rows[0]["PhiBaoVeMoiTruong"]);
            string PhiDichVuMoiTruong = HtmlText(dataset.Tables["Ivoice"].Rows[0]["PhiDichVuMoiTruong"]);
            string ThueTaiNguyenNuoc = HtmlText(dataset.Tables["Ivoice"].Rows[0]["ThueTaiNguyenNuoc"]);
            string TongThanhTienSauThue = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TongThanhTienSauThue"]);
            // Each of the three consumption categories supplies five values: start reading, end
            // reading, usage, unit price and amount. In that order, they fill one row of the
            // six-column detail table after the category label.
            string DauKySinhHoat = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DauKySinhHoat"]);
            string CuoiKySinhHoat = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CuoiKySinhHoat"]);
            string TieuThuSinhHoat = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TieuThuSinhHoat"]);
            string DonGiaSinhHoat = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DonGiaSinhHoat"]);
            string ThanhTienSinhHoat = HtmlText(dataset.Tables["Ivoice"].Rows[0]["ThanhTienSinhHoat"]);
            string DauKyHanhChanh = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DauKyHanhChanh"]);
            string CuoiKyHanhChanh = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CuoiKyHanhChanh"]);
            string TieuThuHanhChanh = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TieuThuHanhChanh"]);
            string DonGiaHanhChanh = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DonGiaHanhChanh"]);
            string ThanhTienHanhChanh = HtmlText(dataset.Tables["Ivoice"].Rows[0]["ThanhTienHanhChanh"]);
            string DauKyDichVu = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DauKyDichVu"]);
            string CuoiKyDichVu = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CuoiKyDichVu"]);
            string TieuThuDichVu = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TieuThuDichVu"]);
            string DonGiaDichVu = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DonGiaDichVu"]);
            string ThanhTienDichVu = HtmlText(dataset.Tables["Ivoice"].Rows[0]["ThanhTienDichVu"]);
            string Tax = HtmlText(dataset.Tables["Ivoice"].Rows[0]["Tax"]);
            string TextTotalMoney = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TextTotalMoney"]);
            string DateOfInvoiceTN = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DateOfInvoiceTN"]);
            string CompanyAdd = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyAdd"]);
            string DateofSign = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DateofSign"]);
            // CompanySign is the only value in this block taken from CusivoiceTempt. It is printed
            // in the seller signature box beside DateofInvoice2.
            string CompanySign = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["CompanySign"]);
            string DateofInvoice2 = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DateofInvoice"]);
            string IvoiceCode = HtmlText(dataset.Tables["Ivoice"].Rows[0]["IvoiceCode"]);
            // IvoiceCode, StatusInvoice and IsConvert are printed as three centred paragraphs
            // under the signature table, even when their values are empty.
            string StatusInvoice = HtmlText(dataset.Tables["Ivoice"].Rows[0]["StatusInvoice"]);
            string IsConvert = HtmlText(dataset.Tables["Ivoice"].Rows[0]["IsConvert"]);
            #endregion

            // Stays empty unless buyer is true, in which case the buyer signature cell is no
            // longer blank. When set, the box uses the bg_check class and shows the Ivoice company
            // name (CompanyName1, not the seller's CompanyName) together with DateofSign.
            string show_sign_buyer = "";
            if (buyer)
            {
                show_sign_buyer = "<div class='bg_check' style = 'border: 1px solid red; padding: 5px;color: red;' ><p > ký bởi: " + CompanyName1 + " </p ><p > " + DateofSign + " </p ></div >";
            }
            // Document head and stylesheet. Boxleft and Boxright drop the top border plus one side
            // border, so neighbouring cells in the detail table share single lines; cells that
            // need a right edge add it inline. The bg_check rule inserts the img_check field as
            // the CSS background url, placed at the right centre without repeating.
            string body = " <!DOCTYPE html> " +
                    " <html> " +
                    " <head> " +
                    " <meta charset='UTF-8'> " +
                    " <style> " +
                    " i{font-size: 10px;font-weight: normal;} " +
                    " p{font-size: 11px;word-break:break-word} " +
                    " .BuyerBody p{margin: 5px;} " +
                    " .Boxleft { " +
                    "     border: 1px solid black; " +
                    "     border-top:none; " +
                    "     border-right:none; " +
                    "     vertical-align: top; " +
                    " } " +

                    " .Boxmid { " +
                    "     border: 1px solid black; " +
                    "     vertical-align: top; " +
                    " } " +

                    " .Boxright { " +
                    "     border: 1px solid black; " +
                    "     border-top:none; " +
                    "     border-left:none; " +
                    " } " +

                    " .Details,.BuyerBody{ " +
                    "     width: 100%; " +
                    "     border-collapse: collapse; " +
                    " } " +

                    " td{vertical-align: top;} " +

                    " .Details>tbody>tr>td,.Details>tfoot>tr>td,th{ " +
                    "     font-size: 10px; " +
                    "     border: 1px solid black; " +
                    "     padding-top: 5px; " +
                    "     word-break:break-word " +
                    " } " +

                    " .th_second th, td{border-top: none;} " +
                    " .txtr{text-align: right;} " +

                    " .bg_check{background-image: url(" + img_check + ");background-repeat: no-repeat;background-position: right center;}" +
                    " </style> " +
                    " </head> ";
            // Opens the body, the 1421px bordered container and the outer table row, then writes
            // the left copy (Liên 1) as one complete cell. It holds the seller header, template
            // code, symbol and number, followed by a label, colon and value list of customer data
            // and totals, and ends with the date and cashier lines. The meter-reading row has an
            // empty value and serves as a heading for the three reading rows after it.
            string html = body +
                "<body style='font-family: Arial, Helvetica, sans-serif;'> " +
                    "<div style='width: 1421px;margin: 0 auto; border:1px solid black; padding-right: 18px;'> " +
                        "<table class='BuyerBody' > " +
                    "<tr>" +
                    "<!-- Liên 1 --> " +
                    "<td style='width: 22%;padding-left: 5px;'> " +
            "<div style='text-align: center;color: blue;'> " +
            "<p >" + CompanyName + "</p></div> " +
            "<p style='color: red;'>Mã số thuế : " + Taxcode + " </p> " +
            "<p >Địa chỉ : " + Address + " </p> " +
            "<p >Mẫu số : " + TemptCode + " </p> " +
            "<p >Ký hiệu : " + Symbol + " </p> " +
            "<p >Số : " + InvoiceNumber + " </p> " +
            "<br> " +
            "<div style='text-align: center; '> " +
            "<p >" + DateofInvoice + "</p> " +
            "<p >Liên 1: Lưu</p> " +
            "</div> " +
            "<table> " +
            "<tr> " +
            "<td><p>MSKH</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + CompanyId + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Tên khách hàng</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + ContractName + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Địa chỉ</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + CompanyAdd + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Mã số thuế</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + CompanyTaxcode + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Chỉ số đồng hồ</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p></p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Đầu kỳ </p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + DauKyTong + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Cuối kỳ</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + CuoiKyTong + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Số m3 tiêu thụ</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + TieuThuTong + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Thành tiền </p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + TotalMoneyNoTax + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Tiền thuế GTGT</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + MoneyTax + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Phí bảo vệ môi trường</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + PhiBaoVeMoiTruong + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Phí dịch vụ môi trường rừng</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + PhiDichVuMoiTruong + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Thuế tài nguyên nước</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + ThueTaiNguyenNuoc + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Tổng cộng</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + TongThanhTienSauThue + "</p></td> " +
            "</tr> " +
            "</table> " +
            "<div style='text-align: center;margin-left: 100px;'> " +

            "<p>" + DateofInvoice2 + "</p> " +
            "<p><b>Thu ngân</b></p> <p><i>(Ký và ghi gõ họ tên)</i></p> " +
            "</div> </td> ";

            // Starts the middle copy (Liên 2) on a light blue background with a nested header
            // table. The first row has the seller name and tax code, then the title spanning two
            // columns. The next row has the address and phone, the DateOfInvoiceTN date, and a
            // block repeating template code, symbol, number and customer code. This cell is not
            // closed here, so everything appended before the Liên 3 block renders inside it.
            html +=
            "<!-- Liên 2 --> " +
            "<td style='width: 56%;background-color: aliceblue;'> " +
            "<table class='BuyerBody'> " +
            "<tr> " +
            "<td style='width: 35%;'> " +
            "<div style='text-align: center;color: blue;'> " +
            "<p >" + CompanyName + "</p></div> " +
            "<p style='color: red;'>Mã số thuế : " + Taxcode + " </p> " +
            "</td> " +
            "<td colspan='2' rowspan='1' style='width: 44%;'> " +
            "<h4 style='color: red;font-style:italic; margin-bottom: 0px;'>HÓA ĐƠN TIỀN NƯỚC GIÁ TRỊ GIA TĂNG</h4> " +
            "</td> " +
            "</tr> " +
            "<tr> " +
            "<td tyle='width: 35%;'> " +
            "<p >Địa chỉ : " + Address + " </p> " +
            "<p >Điện thoại : " + PhoneNumber + " </p> " +
            "</td> " +
            "<td tyle='width: 44%; '> " +
            "<div style='text-align:center'> " +
            "<p>" + DateOfInvoiceTN + "</p> " +
            "<p>Liên 2: Giao cho người mua</p></div> " +
            "</td> " +
            "<td style='width: 21%;'> " +
            "<div > " +
            "<p>Mẫu số : <b>" + TemptCode + "</b></p> " +
            "<p > Ký hiệu :  <b>" + Symbol + "</b> </p> " +
            "<p > Số: <b>" + InvoiceNumber + "</b></p> " +
            "<p > MSKH: <b>" + CompanyId + "</b></p> " +
            "<p > Mã số thuế: <b>" + Taxcode + "</b></p> " +
            "</div> " +
            "</td> " +
            "</tr> " +
            "<tr> " +
            "<td > " +
            "<p> Tên khách hàng: <b>" + ContractName + "</b></p> " +
            "<p> Địa Chỉ: <b>" + CompanyAdd + "</b></p> " +
            "</td> " +
            "<td > " +
            "<div style='text-align:left'> " +
            "<p>MSKH: <b>" + CompanyId + "</b></p> " +
            "<p>Mã số thuế: <b>" + CompanyTaxcode + "</b></p> " +
            "</td> " +
            "</tr> " +
            "</table> ";

            // Six-column detail table. The first body row only labels the meter readings, and the
            // next three rows hold the per-category values, right-aligned by txtr. Every row spans
            // six columns (5+1, 4+1+1, and 6 in the amount-in-words row), so adding a column means
            // changing each colspan.
            html += "<!-- Details --> " +
                "<table class='BuyerBody'> " +
                "<thead> " +
                "<tr> " +
                "<th><p>Chỉ tiêu</p></th> " +
                "<th><p>Đầu kỳ (m3)</p></th> " +
                "<th><p>Cuối kỳ (m3)</p></th> " +
                "<th><p>Số m3 tiêu thụ</p></th> " +
                "<th><p>Đơn giá</p></th> " +
                "<th><p>Thành tiền</p></th> " +
                "</tr> " +
                "</thead> " +
                "<tbody> " +
                "<tr> " +
                "<td class='Boxleft'><p>Chỉ số đồng hồ :</p></td> " +
                "<td class='Boxleft'></td> " +
                "<td class='Boxleft'></td> " +
                "<td class='Boxleft'></td> " +
                "<td class='Boxleft' style='border-right: 1px solid black;'></td> " +
                "<td class='Boxright'></td> " +
                "</tr> " +
                "<tr> " +
                "<td class='Boxleft'><p>-Sinh hoạt</p></td> " +
                "<td class='Boxleft txtr'><p>" + DauKySinhHoat + "</p></td> " +
                "<td class='Boxleft txtr'><p>" + CuoiKySinhHoat + "</p></td> " +
                "<td class='Boxleft txtr'><p>" + TieuThuSinhHoat + "</p></td> " +
                "<td class='Boxleft txtr' style='border-right: 1px solid black;'><p>" + DonGiaSinhHoat + "</p></td> " +
                "<td class='Boxright txtr'><p>" + ThanhTienSinhHoat + "</p></td> " +
                "</tr> " +
                "<tr> " +
                "<td class='Boxleft'><p>-Hành chính, xí nghiệp</p></td> " +
                "<td class='Boxleft txtr'><p>" + DauKyHanhChanh + "</p></td> " +
                "<td class='Boxleft txtr'><p>" + CuoiKyHanhChanh + "</p></td> " +
                "<td class='Boxleft txtr'><p>" + TieuThuHanhChanh + "</p></td> " +
                "<td class='Boxleft txtr' style='border-right: 1px solid black;'><p>" + DonGiaHanhChanh + "</p></td> " +
                "<td class='Boxright txtr'><p>" + ThanhTienHanhChanh + "</p></td> " +
                "</tr> " +
                "<tr> " +
                "<td class='Boxleft'><p>-Dịch vụ, nhà hàng, khách sạn</p></td> " +
                "<td class='Boxleft txtr'><p>" + DauKyDichVu + "</p></td> " +
                "<td class='Boxleft txtr'><p>" + CuoiKyDichVu + "</p></td> " +
                "<td class='Boxleft txtr'><p>" + TieuThuDichVu + "</p></td> " +
                "<td class='Boxleft txtr' style='border-right: 1px solid black;'><p>" + DonGiaDichVu + "</p></td> " +
                "<td class='Boxright txtr'><p>" + ThanhTienDichVu + "</p></td> " +
                "</tr> " +
                "<tr> " +
                "<td colspan='5' class='Boxleft' style='border-right: 1px solid black;'><p>Cộng</p></td> " +
                "<td class='Boxright txtr'><p>" + TotalMoneyNoTax + "</p></td> " +
                "</tr> " +
                "<tr> " +
                "<td colspan='4' class='Boxleft' ><p>Thuế suất GTGT : " + Tax + "</p></td> " +
                "<td class='Boxright '><p>Tiền thuế GTGT :</p></td> " +
                "<td class='Boxright txtr'><p>" + MoneyTax + "</p></td> " +
                "</tr> " +
                "<tr> " +
                "<td colspan='5' class='Boxleft' style='border-right: 1px solid black;'><p>Phí bảo vệ môi trường đối với nước thải sinh hoạt :</p></td> " +
                "<td class='Boxright txtr'><p>" + PhiBaoVeMoiTruong + "</p></td> " +
                "</tr> " +
                "<tr> " +
                "<td colspan='5' class='Boxleft' style='border-right: 1px solid black;'><p>Phí dịch vụ môi trường rừng :</p></td> " +
                "<td class='Boxright txtr'><p>" + PhiDichVuMoiTruong + "</p></td> " +
                "</tr> " +
                "<tr> " +
                "<td colspan='5' class='Boxleft' style='border-right: 1px solid black;'><p>Thuế tài nguyên nước :</p></td> " +
                "<td class='Boxright txtr'><p>" + ThueTaiNguyenNuoc + "</p></td> " +
                "</tr> " +
                "<tr> " +
                "<td colspan='5' class='Boxleft' style='border-right: 1px solid black;'><p>Tổng cộng tiền thanh toán :</p></td> " +
                "<td class='Boxright txtr'><p>" + TongThanhTienSauThue + "</p></td> " +
                "</tr> " +
                "<tr> " +
                "<td colspan='6'  class='Boxleft' style='border-right: 1px solid black;'><p>Số tiền viết bằng chữ : " + TextTotalMoney + "</p></td> " +
                "</tr> " +
                "</tbody> " +
                "</table> ";

            // Signature table with columns of 35%, 30% and 35%: buyer on the left, an empty
            // spacer, and seller on the right. The left cell holds show_sign_buyer, which is empty
            // unless buyer was true. The seller box is always drawn, with CompanySign and
            // DateofInvoice2.
            html += "<!-- Signal --> " +
                "<table style='width: 100%;margin-top:10px;'> " +
                "<tr> " +
                "<td style='width: 35%;'> " +
                "<p style='text-align: center;'><b>Người mua hàng</b></p> " +
                "</td> " +
                "<td style='width: 30%;'></td> " +
                "<td style='width: 35%;'> " +
                "<p style='text-align: center;'><b>Người bán hàng</b></p> " +
                "</td> " +
                "</tr> " +
                "<tr> " +
                "<td style='width: 35%;'> " +
                "<p style='text-align: center;margin: 0px;'><b>(Ký, ghi rõ họ tên)</b></p> " +
                "</td> " +
                "<td style='width: 30%;'></td> " +
                "<td style='width: 35%;'> " +
                "<p style='text-align: center;margin: 0px;'><b>(Ký, ghi rõ họ tên)</b></p> " +
                "</td> " +
                "</tr> " +
                "<tr> " +
                "<td >" + show_sign_buyer + "</td> " +
                "<td></td> " +
                "<td> <div class='bg_check' style='border: 1px solid red; padding: 5px;color: red;margin:18px;'> " +
                "<p>" + CompanySign + "</p> " +
                "<p style='margin:18px;'>Ký " + DateofInvoice2 + "</p> " +
                "</div></td></tr></table>";

            // Status lines in a fixed order: invoice code, status, then the IsConvert value.
            html += "<!-- Status Invoice  -->" +
                    "<div style='text-align: center;'><p>" + IvoiceCode + "</p></div>" +
                    "<div style='text-align: center;'><p>" + StatusInvoice + "</p></div>" +
                    "<div style='text-align: center;'><p>" + IsConvert + "</p></div>";

            // Footer with a dashed top border. Because it is appended before Liên 3, it sits at
            // the bottom of the middle copy rather than across the full page.
            html += "<!-- footer --> " +
            "<div style='clear: both; font-size: 11px; font-style: italic; text-align: center; border-top: 1px dashed #000; width: 100%;'> " +
            "Cung cấp giải pháp hóa đơn điện tử: Công ty cổ phần Mẫu Hóa Đơn, MST:0000000000, website:https://einvoice.example, hotline: 1900000001 -1900000002" +
            "</div>";

            // The right copy (Liên 3) is a payment notice whose heading text says it does not
            // replace the invoice. It repeats the Liên 1 list, shows TemptCode under a different
            // label, and ends with the date and the Ivoice company name instead of the cashier
            // line. Its tail closes the outer row, table, container, body and html, so this block
            // must stay the last one appended.
            html += "<!-- Liên 3 -->" +
            "<td style='width: 22%;padding-left: 5px;'> " +
            "<div style='text-align: center;color: blue;'> " +
            "<p >" + CompanyName + "</p></div> " +
            "<p style='color: red;'>Mã số thuế : " + Taxcode + " </p> " +
            "<p >Mã đơn vị : " + TemptCode + " </p> " +
            "<p >Ký hiệu : " + Symbol + " </p> " +
            "<div style='text-align: center; '> " +
            "<h3 style='color: red;margin-bottom: 0px;'>GIẤY BÁO NỘP TIỀN NƯỚC</h3> " +
            "<p>(Giấy báo này không thay cho Hóa đơn tiền nước)</p> " +
            "<p >" + DateofInvoice + "</p> " +
            "</div> " +
            "<table> " +
            "<tr> " +
            "<td><p>MSKH</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + CompanyId + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Tên khách hàng</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + ContractName + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Địa chỉ</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + CompanyAdd + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Mã số thuế</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + CompanyTaxcode + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Chỉ số đồng hồ</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p></p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Đầu kỳ </p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + DauKyTong + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Cuối kỳ</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + CuoiKyTong + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Số m3 tiêu thụ</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + TieuThuTong + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Thành tiền </p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + TotalMoneyNoTax + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Tiền thuế GTGT</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + MoneyTax + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Phí bảo vệ môi trường</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + PhiBaoVeMoiTruong + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Phí dịch vụ môi trường rừng</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + PhiDichVuMoiTruong + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Thuế tài nguyên nước</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + ThueTaiNguyenNuoc + "</p></td> " +
            "</tr> " +
            "<tr> " +
            "<td><p>Tổng cộng</p></td> " +
            "<td><p>:</p></td> " +
            "<td><p>" + TongThanhTienSauThue + "</p></td> " +
            "</tr> " +
            "</table> " +
            "<div style='text-align: center;margin-left: 100px;'> " +
            "<p>" + DateofInvoice2 + "</p> " +
            "<p>" + CompanyName1 + "</p> " +
            "</div> " +
            "</td>  " +
            "    " +
            "</tr> " +
            "</table> " +
            "</div> " +
            "</body> " +
            "</html>";
            // The finished document is this single string; the method assigns no field.
            return html;
        }
        #endregion

        #region BuildInvoiceHtml - Bán hàng trong chuỗi
        /// <summary>
        /// Builds a single-copy VAT sales invoice page 827px wide. It contains the title with the
        /// form, serial and number block, seller and buyer sections, an eight-column item table
        /// with one row per IvoiceDetail row, totals, signatures, status lines and the footer.
        /// Header values come from row zero of Ivoice and CusivoiceTempt; some are read into locals
        /// first and others are read inline where they are placed. The buyer flag works as in the
        /// water bill.
        /// </summary>
        string BuildInvoiceHtml(DataSet dataset, bool buyer)
        {
            // ContainColumn is called with AccBank on CusivoiceTempt and PaymentTerm on Ivoice
            // before any data is read. Both columns are read by name further down, for the seller
            // account and the payment method lines. A DataRow lookup on a missing column throws
            // ArgumentException, so these calls come before those reads.
            ContainColumn("AccBank",dataset.Tables["CusivoiceTempt"]);
            ContainColumn("PaymentTerm",dataset.Tables["Ivoice"] );

            #region IvoiceDetail

            // Item collects one table row for each IvoiceDetail row, in table order. With zero
            // detail rows it stays empty, and the item table shows only its headers, the
            // exchange-rate row and the totals. Each row has exactly eight cells to match the
            // eight header columns.
            string Item = "";
            for (int i = 0; i < dataset.Tables["IvoiceDetail"].Rows.Count; i++)
            {
                // Data values go in as format arguments, so braces inside the data do not disturb
                // String.Format. Braces added to the format string itself would need doubling as
                // {{ and }}. Number, batch, expiry and unit are centred, quantity, price and
                // amount are right-aligned, and the product name is wrapped in a div.
                Item += String.Format("<tr><td style='text-align: center;'>{0}</td><td><div>{1}</div></td><td style='text-align: center;'>{2}</td><td style='text-align: center;'>{3}</td><td style='text-align: center;'>{4}</td><td style='text-align: right;'>{5}</td><td style='text-align: right;'>{6}</td><td style='text-align: right;'>{7}</td></tr>",
                    HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["STT"]), HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["ProductName"]),
                    HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["SoLo"]), HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["HanDung"]),
                    HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Unit"]), HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Number"]),
                    HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["Price"]), HtmlText(dataset.Tables["IvoiceDetail"].Rows[i]["TotalMoney"]));
            }

            #endregion

            #region Cusivoice
            // Buyer account text joins the Ivoice AccBank and Bank values with a space before
            // HtmlText, so AccBank 123 and Bank ABC give "123 ABC". A DBNull part contributes an
            // empty string and leaves the space alone. The seller's account line reads AccBank
            // from CusivoiceTempt instead.
            string AccBank = HtmlText(dataset.Tables["Ivoice"].Rows[0]["AccBank"] + " " + dataset.Tables["Ivoice"].Rows[0]["Bank"]);
            #endregion

            #region Ivoice
            // These totals fill the item table footer. They are printed as stored, with no
            // recomputation from the item rows.
            string Discount = HtmlText(dataset.Tables["Ivoice"].Rows[0]["Discount"]);
            string TotalMoneyAfterDiscount = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TotalMoneyAfterDiscount"]);
            string Tax = HtmlText(dataset.Tables["Ivoice"].Rows[0]["Tax"]);
            string MoneyTax = HtmlText(dataset.Tables["Ivoice"].Rows[0]["MoneyTax"]);

            string TotalMoney = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TotalMoney"]);
            string TextTotalMoney = HtmlText(dataset.Tables["Ivoice"].Rows[0]["TextTotalMoney"]);

            string ExchangeRate = HtmlText(dataset.Tables["Ivoice"].Rows[0]["ExchangeRate"]);

            // CompanyName here is the Ivoice company, and it names the signer in the buyer box.
            // The same column is read again inline for the Company line of the buyer section.
            string CompanyName = HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyName"]);
            string DateofSign = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DateofSign"]);

            // As in the water bill, CompanySign comes from CusivoiceTempt. It fills the seller
            // signature box together with the DateofInvoice value held in DateofInvoice2.
            string CompanySign = HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["CompanySign"]);
            string DateofInvoice2 = HtmlText(dataset.Tables["Ivoice"].Rows[0]["DateofInvoice"]);


            // Printed as three centred lines after the signature table, in this order.
            string IvoiceCode = HtmlText(dataset.Tables["Ivoice"].Rows[0]["IvoiceCode"]);
            string StatusInvoice = HtmlText(dataset.Tables["Ivoice"].Rows[0]["StatusInvoice"]);
            string IsConvert = HtmlText(dataset.Tables["Ivoice"].Rows[0]["IsConvert"]);

            #endregion

            // Empty unless buyer is true, leaving the buyer signature cell blank. The markup is
            // the same as the water bill's buyer box, signed with the Ivoice CompanyName and
            // DateofSign.
            string show_sign_buyer = "";
            if(buyer)
            {
                show_sign_buyer = "<div class='bg_check' style = 'border: 1px solid red; padding: 5px;color: red;' ><p > ký bởi: " + CompanyName + " </p ><p > " + DateofSign + " </p ></div >";
            }
            // Uses larger type than the water bill (15px paragraphs and table cells). The second i
            // rule sets display:none, which hides every English subtitle wrapped in <i>, such as
            // (Seller's name), (VAT INVOICE) and (Amount in words). The bg_check rule uses
            // img_check as in the water bill.
            string body = " <!DOCTYPE html> " +
                    " <html><head> " +
                    " <meta charset='UTF-8'> " +
                    " <style> " +
                    " i{font-size: 13px;font-weight: normal;} " +
                    " p{font-size: 15px;}  " +
                    " .Details>tbody>tr>td,.Details>tfoot>tr>td,th{font-size: 15px;border: 1px solid black;padding-top: 5px;} " +
                    " .th_second th, td{border-top: none;} " +
                    " i{display:none}" +
                    ".bg_check{background-image: url(" + img_check + ");background-repeat: no-repeat;background-position: right center;}" +
                    " </style> " +
                    " </head> ";
            // Opens the 827px container and a borderless three-cell heading: an empty 20% cell,
            // the centred title with the invoice date, and the form, serial and number block. The
            // date is read from "ivoice" in lower case. DataTableCollection name lookup falls back
            // to a case-insensitive match, so it resolves to Ivoice unless another table's name
            // differs from it only by case.
            string html = body +
                "<body style='font-family: Arial, Helvetica, sans-serif;'>" +
                    "<div style='width: 827px;margin: 0 auto; border:1px solid black; padding-right: 18px;padding-top:20px;'>" +
                        "<table>" +
                            "<tr>" +
                                "<td style='border: none;width: 20%;' ><div style='text-align: right;padding-top: 10px;'></div></td>" +
                                "<td style='border: none;width: 45%;'>" +
                                    "<div style='text-align: center;'>" +
                                        "<h3 style='margin-bottom: 0px;font-size: 20px'> HÓA ĐƠN GIÁ TRỊ GIA TĂNG</h3>" +
                                        "<h3 style='margin: 0px;font-size: 20px'><i>(VAT INVOICE)</i></h3>" +
                                        "<p>" + HtmlText(dataset.Tables["ivoice"].Rows[0]["DateofInvoice"]) + "</p>" +
                                    "</div>" +
                                "</td>" +
                                "<td style='border: none;width: 25%;'>" +
                                    "<div >" +
                                        "<p>Mẫu số <i>(Form)</i>: <b>" + HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["TemptCode"]) + "</b></p>" +
                                        "<p > Ký hiệu <i>(Serial)</i>:  <b>" + HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Symbol"]) + "</b> </p>" +
                                        "<p > Số <i>(No)</i>: <b>" + HtmlText(dataset.Tables["Ivoice"].Rows[0]["InvoiceNumber"]) + "</b></p>" +
                                    "</div>" +
                                "</td>" +
                            "</tr> " +
                        "</table>";
            // The seller block uses placeholders 0 to 4 from CusivoiceTempt. The buyer block uses
            // 5 to 10 from Ivoice, where 9 is the joined AccBank string and 10 is PaymentTerm, so
            // the argument order must match these indices. The outer div opened here stays open
            // and is closed among the trailing tags, so the item table, signatures and footer
            // render inside it.
            html += String.Format("<div style='margin-top: 80px; margin-left: 20px;'> " +
                    "<div> " +
                    "<p>Đơn vị bán hàng <i>(Seller's name)</i>: {0}</p> " +
                    "<p>Mã số thuế <i>(Tax code)</i>: {1}</p> " +
                    "<p>Địa chỉ <i>(Address)</i>: {2}</p> " +
                    "<p>Điện thoại <i>(Tel) </i>: {3}</p> " +
                    "<p>Số tài khoản <i>(A/c No.)</i>: {4}</p> " +
                    "<hr></div> " +
                    " " +
                    "<div> " +
                    "<p>Họ tên người mua hàng <i>(Buyer's name)</i>: {5}</p> " +
                    "<p>Tên đơn vị <i>(Company)</i>: {6}</p> " +
                    "<p>Mã số thuế <i>(Tax code)</i>: {7}</p> " +
                    "<p>Địa chỉ <i>(Address) </i>: {8}</p> " +
                    "<p>Số tài khoản <i>(A/c No.)</i>: {9}</p> " +
                    "<p>Hình thức thanh toán <i>(Payment method)</i>: {10}</p> " +
                    "</div>",
                    HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["CompanyName"]), HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Taxcode"]),
                    HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["Address"]), HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["PhoneNumber"]),
                    HtmlText(dataset.Tables["CusivoiceTempt"].Rows[0]["AccBank"]), HtmlText(dataset.Tables["Ivoice"].Rows[0]["ContractName"]),
                    HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyName"]), HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyTaxcode"]),
                    HtmlText(dataset.Tables["Ivoice"].Rows[0]["CompanyAdd"]), AccBank, HtmlText(dataset.Tables["Ivoice"].Rows[0]["PaymentTerm"]));

            // Eight-column item table. The body holds Item followed by one exchange-rate row, with
            // the rate in the description column. Every footer row spans eight columns (5+2+1,
            // 2+3+2+1 and 2+6), so adding a column means changing each colspan. The wrapper div
            // opened here is closed among the trailing tags.
            html += "<!-- Details --> " +
                "<div> " +
                    "<table class='Details' style='border-collapse: collapse;'> " +
                        "<thead> " +
                                    "<tr> " +
                                        "<th  width='40px'>STT<br><i>(No.)</i></th> " +
                                        "<th  width='330px'>Tên hàng hóa, dịch vụ<br><i>(Description)</i></th> " +
                                        "<th  width='150px'>Số lô<br><i>(Batch no.)</i></th> " +
                                        "<th  width='150px'>Hạn dùng<br><i>(Expiry date)</i></th> " +
                                        "<th  width='110px'>Đơn vị tính<br><i>(Unit)</i></th> " +
                                        "<th  width='85px'>Số lượng<br><i>(Quantity)</i></th> " +
                                        "<th  width='110px'>Đơn giá<br><i>(Unit Price)</i></th> " +
                                        "<th  width='150px'>Thành tiền<br><i>(Amount)</i></th> " +
                                    "</tr> " +
                                    "<tr class='th_second'> " +
                                        "<th  width='40px'>1</th> " +
                                        "<th  width='330px'>2</th> " +
                                        "<th  width='110px'>3</th> " +
                                        "<th  width='85px'>4</th> " +
                                        "<th  width='110px'>5</th> " +
                                        "<th  width='110px'>6</th> " +
                                        "<th  width='150px'>7</th> " +
                                        "<th  width='150px'>8=6x7</th> " +
                                    "</tr> " +
                                "</thead> " +
                                "<tbody> " +
                                    "" + Item + "" +
                                    "<!-- Exchange --> " +
                                    "<tr> " +
                                        "<td></td> " +
                                        "<td style='text-align: center;height: 20px;'>" + ExchangeRate + "</td> " +
                                        "<td></td> " +
                                        "<td></td> " +
                                        "<td></td> " +
                                        "<td></td> " +
                                        "<td></td> " +
                                        "<td></td> " +
                                    "</tr> " +
                                "</tbody> " +

                        "<tfoot> " +
                            "<tr style='border-top: 1px solid #000; border-bottom: 1px solid #000; border-right: none; background-color: #0001'> " +
                                "<td colspan='5' style='padding: 8px;text-align: right;border-right: none;'> " +
                                    "<label>Tổng tiền CK<i>(Discount)</i>:</label> " +
                                "</td> " +
                                "<td colspan='2' style='border-left: none;'></td> " +
                                "<td colspan='1' style='text-align: right'><label  style='width: 100%;'>" + Discount + "</label></td> " +
                            "</tr> " +
                            "<tr style='border-top: 1px solid #000; border-bottom: 1px solid #000; border-right: none; background-color: #0001'> " +
                                "<td colspan='5' style='padding: 8px;text-align: right;border-right: none;'> " +
                                    "<label>Tổng tiền hàng sau CK<i>(Total)</i>:</label> " +
                                "</td> " +
                                "<td colspan='2' style='border-left: none;'></td> " +
                                "<td colspan='1' style='text-align: right'><label  style='width: 100%;'>" + TotalMoneyAfterDiscount + "</label></td> " +
                            "</tr> " +
                            "<tr> " +
                                "<td colspan='2' style='padding: 5px 0 5px 8px;border-right: none;'> " +
                                    "<label  style='display: block; float: left'>Thuế suất GTGT <i>(VAT rate)</i>: " + Tax + "</label> " +
                                "</td> " +
                                "<td colspan='3' style='text-align: right;border-left: none;border-right: none;padding: 8px'> " +
                                    "<label>Tiền thuế GTGT <i>(VAT amount)</i>: </label> " +
                                "</td> " +
                                "<td colspan='2' style='border-left: none;'></td> " +
                                "<td colspan='1' style='text-align: right'><label  style='width: 100%;'>" + MoneyTax + "</label></td> " +
                            "</tr> " +
                            "<tr style='border-top: 1px solid #000; border-bottom: 1px solid #000; border-right: none; background-color: #0001'> " +
                                "<td colspan='5' style='padding: 8px;text-align: right;border-right: none;'> " +
                                    "<label>Tổng cộng tiền thanh toán<i>(Total payment)</i>:</label> " +
                                "</td> " +
                                "<td colspan='2' style='border-left: none;'></td> " +
                                "<td style='text-align: right'>" + TotalMoney + "</td> " +
                            "</tr> " +
                            "<tr style='background-color: #0001'> " +
                                "<td colspan='2' style='padding: 8px;border-right: none;'> " +
                                    "<label >Số tiền viết bằng chữ <i>(Amount in words)</i>:</label> " +
                                "</td> " +
                                "<td colspan='6'style=' border-left: none;'>" + TextTotalMoney + "</td> " +
                            "</tr> " +
                        "</tfoot> " +
                    "</table> ";

            // Two-row signature table: headings first, then the buyer box on the left (empty
            // unless buyer is true), a 30% spacer, and the seller box on the right, which is
            // always drawn.
            html += "<!-- Signal --> " +
                "<table style='width: 100%;margin-top:30px;'>" +
                "<tr>" +
                "<td style='width: 35%;'>" +
                "<p style='text-align: center;'><b>Người mua hàng</b> <i><b>(Buyer)</b></i></p>" +
                "</td>" +
                "<td style='width: 30%;'></td>" +
                "<td style='width: 35%;'>" +
                "<p style='text-align: center;'><b>Người bán hàng</b> <i><b>(Seller)</b></i></p>" +
                "</td>" +
                "</tr>" +
                "<tr>" +
                "<td >" + show_sign_buyer + "</td>" +
                "<td></td>" +
                "<td>" +
                "<div class='bg_check' style='border: 1px solid red; padding: 5px;color: red;'>" +
                "<p>" + CompanySign + "</p>" +
                "<p>Ký " + DateofInvoice2 + "</p>" +
                "</div>" +
                "</td>" +
                "</tr>" +
                "</table>";

            // Same three centred status lines as the water bill, in the same order.
            html += "<!-- Status Invoice  -->" +
                    "<div style='text-align: center;'><p>" + IvoiceCode + "</p></div>" +
                    "<div style='text-align: center;'><p>" + StatusInvoice + "</p></div>" +
                    "<div style='text-align: center;'><p>" + IsConvert + "</p></div>";

            // After the footer come four closing divs. The first ends the footer, and the other
            // three end the item-table wrapper, the party-details div from the String.Format
            // block, and the page container, followed by body and html.
            html += "<!-- footer --> " +
            "<div style='clear: both; font-size: 11px; font-style: italic; text-align: center; border-top: 1px dashed #000; width: 100%;'>" +
                "Cung cấp giải pháp hóa đơn điện tử: Công ty cổ phần Mẫu Hóa Đơn, MST:0000000000, website:https://einvoice.example, hotline: 1900000001 - 1900000001" +
            "</div></div></div> " +
            "</div></body></html>";

            // The finished document is this single string; the method assigns no field.
            return html;
        }
        #endregion

    }
}
