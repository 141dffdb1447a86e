/*
 * Fills a DataSet with one invoice, taken from an already parsed invoice model and its list of
 * detail lines. Import_KH19_obj adds three tables whose columns all hold text: one seller row, one
 * invoice header row and, for most layouts, one row per detail line. The table names depend on
 * InvoiceType. Which header and detail columns get filled depends on InvoiceType and, for type 1,
 * on InvoiceTypeType. Money values are passed through ToComaCover, with checkMoneycode's result
 * for the same amount and currency suffix appended, and the header rows join their tables only
 * after every field has been set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Windows.Controls.Primitives;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Data.SqlClient;

using log4net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;


using Library;


using System.IO.Compression;

using System.Windows.Media.Animation;
using System.Security.Cryptography;

using Einvoince.Domain;
using AutoMapper;

namespace BradaVio
{
    /// <summary>
    /// Interaction logic for ViewXMLOffline.xaml
    /// </summary>
    public partial class ViewXMLOffline : Window
    {
        /// <summary>
        /// Returns the same DataSet it was given, after adding the seller, header and detail tables
        /// to it. XML_id decides the per-line tax text in layout 2 and the lookup footer at the
        /// end. buyer_sign is copied unchanged into DateofSign. invoice19KHCT_detail is read by
        /// index through Count, so an empty list just leaves the detail table without rows.
        /// </summary>
        public DataSet Import_KH19_obj(String XML_id, DataSet ds, String buyer_sign, InvoiceModel invoice19KHCT, List<InvoiceDetailModel> invoice19KHCT_detail)
        {
            // Percent divisor for the per-line VAT in layouts 6 and 8. For example, a line of
            // 200000 at Tax 10 gives 200000 * 10 / 100 = 20000.
            int tax_value_show = 100;

            string invoiceTableName = string.Empty;
            string detailTableName = string.Empty;

            // InvoiceType 4 uses the names Invoice and InvoiceDetail. Every other type, including
            // 1 and 2, uses Ivoice and IvoiceDetail, so anything that reads the result must look
            // the tables up by the same rule.
            if (invoice19KHCT.InvoiceType == 4)
            {
                invoiceTableName = "Invoice";
                detailTableName = "InvoiceDetail";
            }
            else
            {
                invoiceTableName = "Ivoice";
                detailTableName = "IvoiceDetail";
            }


            // Seller details go into this table as a single row, and its name is the same for
            // every invoice type.
            DataTable cusivoiceTemptTable = new DataTable("CusivoiceTempt");

            DataTable ivoice = new DataTable(invoiceTableName);

            DataTable ivoiceDetail = new DataTable(detailTableName);

            // Columns.Add(name) creates string columns, so every number and date assigned below is
            // stored as text. Any column that no branch assigns stays DBNull.
            cusivoiceTemptTable.Columns.Add("TemptCode");
            cusivoiceTemptTable.Columns.Add("Symbol");
            cusivoiceTemptTable.Columns.Add("CompanyName");
            cusivoiceTemptTable.Columns.Add("CompanySign");
            cusivoiceTemptTable.Columns.Add("Taxcode");
            cusivoiceTemptTable.Columns.Add("Address");
            cusivoiceTemptTable.Columns.Add("PhoneNumber");
            cusivoiceTemptTable.Columns.Add("Fax");
            cusivoiceTemptTable.Columns.Add("Email");
            cusivoiceTemptTable.Columns.Add("Website");
            cusivoiceTemptTable.Columns.Add("Bank");
            cusivoiceTemptTable.Columns.Add("AccBank");

            // The header columns cover every layout at once, and each branch below fills only the
            // ones its layout uses. Adding a field for one layout means adding the column here and
            // assigning it in that branch.
            ivoice.Columns.Add("WebsiteFooter");
            ivoice.Columns.Add("MoneyCode");
            ivoice.Columns.Add("CompanyName");
            ivoice.Columns.Add("CompanyTaxcode");
            ivoice.Columns.Add("CompanyAdd");
            ivoice.Columns.Add("Phone");
            ivoice.Columns.Add("ContractName");
            ivoice.Columns.Add("Fax");
            ivoice.Columns.Add("AccBank");
            ivoice.Columns.Add("Bank");
            ivoice.Columns.Add("Tax");
            ivoice.Columns.Add("MoneyTax");
            ivoice.Columns.Add("TotalMoneyNoTax");
            ivoice.Columns.Add("TotalMoney");
            ivoice.Columns.Add("TextTotalMoney");
            ivoice.Columns.Add("PaymentTerm");
            ivoice.Columns.Add("DateofSign");
            ivoice.Columns.Add("InvoiceNumber");
            ivoice.Columns.Add("DateofInvoice");
            ivoice.Columns.Add("IvoiceCode");
            ivoice.Columns.Add("IsConvert");
            ivoice.Columns.Add("ConvertDate");
            ivoice.Columns.Add("StatusInvoice");
            ivoice.Columns.Add("ExchangeRate");
            ivoice.Columns.Add("AmountNoTax");
            ivoice.Columns.Add("AmountNo");
            ivoice.Columns.Add("AmountNoTax0");
            ivoice.Columns.Add("Amount0");
            ivoice.Columns.Add("AmountNoTax5");
            ivoice.Columns.Add("AmountTax5");
            ivoice.Columns.Add("Amount5");
            ivoice.Columns.Add("AmountNoTax8");
            ivoice.Columns.Add("AmountTax8");
            ivoice.Columns.Add("Amount8");
            ivoice.Columns.Add("AmountNoTax10");
            ivoice.Columns.Add("AmountTax10");
            ivoice.Columns.Add("Amount10");
            ivoice.Columns.Add("OtherTax");
            ivoice.Columns.Add("OtherCharges");
            ivoice.Columns.Add("ServiceTax");
            ivoice.Columns.Add("ServiceAmountTax");
            ivoice.Columns.Add("TotalServiceAmount");
            ivoice.Columns.Add("TotalAmount");
            ivoice.Columns.Add("SurchargeFee");
            ivoice.Columns.Add("SurchargeTax");
            ivoice.Columns.Add("SurchargeAmountTax");
            ivoice.Columns.Add("SurchargeTotal");
            ivoice.Columns.Add("ServiceCharge");
            ivoice.Columns.Add("DeliveryAdd");
            ivoice.Columns.Add("CustomerCode");
            ivoice.Columns.Add("PONo");
            ivoice.Columns.Add("SystemNo");
            ivoice.Columns.Add("Duedate");
            ivoice.Columns.Add("SecurityCharges");
            ivoice.Columns.Add("AirportCharges");
            ivoice.Columns.Add("TextTotalMoneyEn");
            ivoice.Columns.Add("Total");
            ivoice.Columns.Add("Exchange");
            ivoice.Columns.Add("AuthorisedCollection");
            ivoice.Columns.Add("DateOfInvoiceNT");
            ivoice.Columns.Add("CompanyId");
            ivoice.Columns.Add("DauKyTong");
            ivoice.Columns.Add("CuoiKyTong");
            ivoice.Columns.Add("TieuThuTong");
            ivoice.Columns.Add("PhiBaoVeMoiTruong");
            ivoice.Columns.Add("PhiDichVuMoiTruong");
            ivoice.Columns.Add("ThueTaiNguyenNuoc");
            ivoice.Columns.Add("TongThanhTienSauThue");
            ivoice.Columns.Add("DauKySinhHoat");
            ivoice.Columns.Add("CuoiKySinhHoat");
            ivoice.Columns.Add("TieuThuSinhHoat");
            ivoice.Columns.Add("DonGiaSinhHoat");
            ivoice.Columns.Add("ThanhTienSinhHoat");
            ivoice.Columns.Add("DauKyHanhChanh");
            ivoice.Columns.Add("CuoiKyHanhChanh");
            ivoice.Columns.Add("TieuThuHanhChanh");
            ivoice.Columns.Add("DonGiaHanhChanh");
            ivoice.Columns.Add("ThanhTienHanhChanh");
            ivoice.Columns.Add("DauKyDichVu");
            ivoice.Columns.Add("CuoiKyDichVu");
            ivoice.Columns.Add("TieuThuDichVu");
            ivoice.Columns.Add("DonGiaDichVu");
            ivoice.Columns.Add("ThanhTienDichVu");
            ivoice.Columns.Add("DateOfInvoiceTN");
            ivoice.Columns.Add("Discount");
            ivoice.Columns.Add("TotalMoneyAfterDiscount");
            ivoice.Columns.Add("ManeuverCommandNo");
            ivoice.Columns.Add("ManeuverCommandDate");
            ivoice.Columns.Add("ManeuverCommandDepartment");
            ivoice.Columns.Add("ManeuverAbout");
            ivoice.Columns.Add("TransporterName");
            ivoice.Columns.Add("ContractNo");
            ivoice.Columns.Add("ModesofTransport");
            ivoice.Columns.Add("PlaceofExport");
            ivoice.Columns.Add("PlaceofImport");
            ivoice.Columns.Add("Supplier");
            ivoice.Columns.Add("Deduct");


            // Some detail columns are alternates for the same data, such as Number or Quantity,
            // and TotalMoney, Amount or TotalAmount. Which of them a line's values land in depends
            // on the branch taken.
            ivoiceDetail.Columns.Add("STT");
            ivoiceDetail.Columns.Add("ProductName");
            ivoiceDetail.Columns.Add("Unit");
            ivoiceDetail.Columns.Add("Number");
            ivoiceDetail.Columns.Add("Quantity");
            ivoiceDetail.Columns.Add("Price");
            ivoiceDetail.Columns.Add("TotalMoney");
            ivoiceDetail.Columns.Add("TotalAmount");
            ivoiceDetail.Columns.Add("Amount");
            ivoiceDetail.Columns.Add("Tax");
            ivoiceDetail.Columns.Add("ProductCode");
            ivoiceDetail.Columns.Add("BatchNo");
            ivoiceDetail.Columns.Add("ExpiryDate");
            ivoiceDetail.Columns.Add("DetailVatAmount");
            ivoiceDetail.Columns.Add("DetailTotalAmount");
            ivoiceDetail.Columns.Add("AmountTax");
            ivoiceDetail.Columns.Add("TotalMoneyAfterTax");
            ivoiceDetail.Columns.Add("SoLo");
            ivoiceDetail.Columns.Add("HanDung");
            ivoiceDetail.Columns.Add("QuantityImport");
            ivoiceDetail.Columns.Add("QuantityExport");



            // Tables.Add throws DuplicateNameException if ds already holds a table of that name.
            // The caller must therefore pass a DataSet that does not yet contain these three
            // tables, for example a fresh one for each invoice.
            ds.Tables.Add(cusivoiceTemptTable);

            ds.Tables.Add(ivoice);

            ds.Tables.Add(ivoiceDetail);



            // Both rows stay detached while they are being filled. They are added to their tables
            // only at the end, after every branch has had its chance to set fields.
            DataRow drCusivoiceTemptTable = ds.Tables["CusivoiceTempt"].NewRow();
            DataRow drInvoice = ds.Tables[invoiceTableName].NewRow();


            #region Get Info Ivoice From Xml
            // Seller data from the model fills the template row. CompanyName and CompanySign both
            // receive SellerCompanyName.
            drCusivoiceTemptTable["TemptCode"] = invoice19KHCT.TemptCode;
            drCusivoiceTemptTable["Symbol"] = invoice19KHCT.Symbol;
            drCusivoiceTemptTable["CompanyName"] = invoice19KHCT.SellerCompanyName;
            drCusivoiceTemptTable["CompanySign"] = invoice19KHCT.SellerCompanyName;
            drCusivoiceTemptTable["Taxcode"] = invoice19KHCT.SellerTaxCode;
            drCusivoiceTemptTable["Address"] = invoice19KHCT.SellerCompanyAddress;
            drCusivoiceTemptTable["PhoneNumber"] = invoice19KHCT.SellerPhoneNumber;
            drCusivoiceTemptTable["Fax"] = invoice19KHCT.SellerFax;
            drCusivoiceTemptTable["Email"] = invoice19KHCT.SellerEmail;
            drCusivoiceTemptTable["Website"] = invoice19KHCT.SellerWebsite;
            drCusivoiceTemptTable["Bank"] = invoice19KHCT.SellerBank;
            drCusivoiceTemptTable["AccBank"] = invoice19KHCT.SellerAccBank;
            // Stays empty for VND. For any other MoneyCode it becomes a space followed by the
            // code, for example " USD". It is passed with the amount to every checkMoneycode call
            // below.
            string VNDMark = "";

            drInvoice["MoneyCode"] = invoice19KHCT.MoneyCode;
            if (invoice19KHCT.MoneyCode != "VND")
            {
                VNDMark = " " + invoice19KHCT.MoneyCode;
            }

            // Exchange and ExchangeRate get the same text through one chained assignment: empty
            // for VND, otherwise a sentence built from MoneyCode and the rate run through
            // ToComaCover. A null MoneyCode, like any other value that is not "VND", takes the
            // else branch.
            if (invoice19KHCT.MoneyCode == "VND")
            {
                drInvoice["Exchange"] = drInvoice["ExchangeRate"] = "";
            }
            else
            {
                drInvoice["Exchange"] = drInvoice["ExchangeRate"] = $"Tỷ giá quy đổi 1 {invoice19KHCT.MoneyCode} = {ToComaCover(invoice19KHCT.ExchangeRate)} VNĐ";
            }
            // DeductTax is stored here as it stands. Layout 1 also uses it to build a combined tax
            // label.
            drInvoice["Deduct"] = invoice19KHCT.DeductTax;
            #endregion

            #region Get Info Company From Xml
            // These Company fields come from the model's own Company properties. They are separate
            // from the Seller properties that went into the template row above.
            drInvoice["CompanyName"] = invoice19KHCT.CompanyName;
            drInvoice["CompanyTaxcode"] = invoice19KHCT.CompanyTaxcode;
            drInvoice["CompanyAdd"] = invoice19KHCT.CompanyAdd;
            drInvoice["Phone"] = invoice19KHCT.Phone;
            drInvoice["ContractName"] = invoice19KHCT.ContractName;
            drInvoice["Fax"] = invoice19KHCT.Fax;
            drInvoice["AccBank"] = invoice19KHCT.AccBank;
            drInvoice["Bank"] = invoice19KHCT.Bank;



            #endregion

            // Only InvoiceType 1 branches on InvoiceTypeType. A null InvoiceTypeType skips the
            // switch, and a value outside 1 to 10 falls to the empty default; in both cases no
            // detail rows and no layout-specific header fields are added.
            if (invoice19KHCT.InvoiceType == 1)
            {
                if (invoice19KHCT.InvoiceTypeType != null)
                    switch (invoice19KHCT.InvoiceTypeType)
                    {
                        // Layout 1 writes each line to Number and TotalMoney and sets a single tax
                        // label for the whole invoice.
                        case 1:
                            #region case 1
                            // Rows are appended in list order and each keeps its own STT value.
                            // Money fields hold ToComaCover's output followed by checkMoneycode's
                            // result, the same pattern every loop below uses.
                            for (int i = 0; i < invoice19KHCT_detail.Count; i++)
                            {
                                DataRow dr = ds.Tables[detailTableName].NewRow();
                                dr["STT"] = invoice19KHCT_detail[i].STT;
                                dr["ProductName"] = invoice19KHCT_detail[i].ProductName;
                                dr["Unit"] = invoice19KHCT_detail[i].Unit;
                                dr["Number"] = invoice19KHCT_detail[i].Number;
                                dr["Price"] = ToComaCover(invoice19KHCT_detail[i].Price) + checkMoneycode(invoice19KHCT_detail[i].Price, VNDMark);
                                dr["TotalMoney"] = ToComaCover(invoice19KHCT_detail[i].TotalMoney) + checkMoneycode(invoice19KHCT_detail[i].TotalMoney, VNDMark);

                                ds.Tables[detailTableName].Rows.Add(dr);
                            }
                            // Tax -1 maps to "KCT", -2 to "KKKNT", and any other value to the
                            // number plus a percent sign, so Tax 10 gives "10%". Only this layout
                            // maps -2; the other header labels would show it as "-2%".
                            drInvoice["Tax"] = invoice19KHCT.Tax == -1 ? "KCT" : invoice19KHCT.Tax == -2 ? "KKKNT" : invoice19KHCT.Tax + "%";

                            // When both DeductTax and Tax are positive, the label is replaced;
                            // DeductTax 20 with Tax 10 becomes "20% X 10%". A KCT or KKKNT Tax is
                            // negative, so that label is never replaced.
                            if (invoice19KHCT.DeductTax > 0 && invoice19KHCT.Tax > 0)
                            {
                                drInvoice["Tax"] = $"{invoice19KHCT.DeductTax}% X {invoice19KHCT.Tax}%";
                            }
                            #endregion
                            break;
                        // Layout 2 puts a tax rate on each line instead of on the header, and
                        // fills the summary columns for the 0, 5, 8 and 10 percent rates.
                        case 2:
                            #region case 2
                            for (int i = 0; i < invoice19KHCT_detail.Count; i++)
                            {
                                DataRow dr = ds.Tables[detailTableName].NewRow();
                                dr["STT"] = invoice19KHCT_detail[i].STT;
                                dr["ProductName"] = invoice19KHCT_detail[i].ProductName;
                                dr["Unit"] = invoice19KHCT_detail[i].Unit;
                                dr["Quantity"] = invoice19KHCT_detail[i].Number;
                                dr["Price"] = ToComaCover(invoice19KHCT_detail[i].Price) + checkMoneycode(invoice19KHCT_detail[i].Price, VNDMark);
                                dr["Amount"] = ToComaCover(invoice19KHCT_detail[i].TotalMoney) + checkMoneycode(invoice19KHCT_detail[i].TotalMoney, VNDMark);

                                // For XML78 the line's Tax_view text is shown unchanged. Otherwise
                                // the numeric line Tax is formatted, with -1 shown as "KCT" and
                                // other values followed by "%".
                                if (XML_id == "XML78")
                                {
                                    dr["Tax"] = invoice19KHCT_detail[i].Tax_view;
                                }
                                else
                                {
                                    dr["Tax"] = invoice19KHCT_detail[i].Tax == -1 ? "KCT" : invoice19KHCT_detail[i].Tax + "%";
                                }
                                ds.Tables[detailTableName].Rows.Add(dr);
                            }

                            // AmountNoTax and AmountNo are copied from the model with formatting
                            // only; nothing is recomputed here.
                            drInvoice["AmountNoTax"] = ToComaCover(invoice19KHCT.AmountNoTax) + checkMoneycode(invoice19KHCT.AmountNoTax, VNDMark);
                            drInvoice["AmountNo"] = ToComaCover(invoice19KHCT.AmountNo) + checkMoneycode(invoice19KHCT.AmountNo, VNDMark);


                            // The 0 percent figures are taken as given from AmountNoTax0 and
                            // Amount0, while the 5, 8 and 10 percent totals are computed below.
                            drInvoice["AmountNoTax0"] = ToComaCover(invoice19KHCT.AmountNoTax0) + checkMoneycode(invoice19KHCT.AmountNoTax0, VNDMark);
                            drInvoice["Amount0"] = ToComaCover(invoice19KHCT.Amount0) + checkMoneycode(invoice19KHCT.Amount0, VNDMark);

                            drInvoice["AmountNoTax5"] = ToComaCover(invoice19KHCT.AmountNoTax5) + checkMoneycode(invoice19KHCT.AmountNoTax5, VNDMark);
                            drInvoice["AmountTax5"] = ToComaCover(invoice19KHCT.AmountTax5) + checkMoneycode(invoice19KHCT.AmountTax5, VNDMark);
                            // Each total is the pre-tax amount plus its tax. For example,
                            // AmountNoTax5 1000000 and AmountTax5 50000 give Amount5 1050000
                            // before formatting, and the 8 and 10 percent totals follow the same
                            // rule.
                            decimal total5 = invoice19KHCT.AmountNoTax5 + invoice19KHCT.AmountTax5;
                            drInvoice["Amount5"] = ToComaCover(total5) + checkMoneycode(total5, VNDMark);

                            drInvoice["AmountNoTax8"] = ToComaCover(invoice19KHCT.AmountNoTax8) + checkMoneycode(invoice19KHCT.AmountNoTax8, VNDMark);
                            drInvoice["AmountTax8"] = ToComaCover(invoice19KHCT.AmountTax8) + checkMoneycode(invoice19KHCT.AmountTax8, VNDMark);
                            decimal total8 = invoice19KHCT.AmountNoTax8 + invoice19KHCT.AmountTax8;
                            drInvoice["Amount8"] = ToComaCover(total8) + checkMoneycode(total8, VNDMark);


                            drInvoice["AmountNoTax10"] = ToComaCover(invoice19KHCT.AmountNoTax10) + checkMoneycode(invoice19KHCT.AmountNoTax10, VNDMark);
                            drInvoice["AmountTax10"] = ToComaCover(invoice19KHCT.AmountTax10) + checkMoneycode(invoice19KHCT.AmountTax10, VNDMark);
                            decimal total10 = invoice19KHCT.AmountNoTax10 + invoice19KHCT.AmountTax10;
                            drInvoice["Amount10"] = ToComaCover(total10) + checkMoneycode(total10, VNDMark);
                            #endregion
                            break;
                        // Layouts 3, 4, 5 and 7 map lines the same way, to Quantity and Amount,
                        // with one header tax label. They differ only in which extra charge
                        // columns they fill.
                        case 3:
                            #region case 3
                            for (int i = 0; i < invoice19KHCT_detail.Count; i++)
                            {
                                DataRow dr = ds.Tables[detailTableName].NewRow();
                                dr["STT"] = invoice19KHCT_detail[i].STT;
                                dr["ProductName"] = invoice19KHCT_detail[i].ProductName;
                                dr["Unit"] = invoice19KHCT_detail[i].Unit;
                                dr["Quantity"] = invoice19KHCT_detail[i].Number;
                                dr["Price"] = ToComaCover(invoice19KHCT_detail[i].Price) + checkMoneycode(invoice19KHCT_detail[i].Price, VNDMark);
                                dr["Amount"] = ToComaCover(invoice19KHCT_detail[i].TotalMoney) + checkMoneycode(invoice19KHCT_detail[i].TotalMoney, VNDMark);

                                ds.Tables[detailTableName].Rows.Add(dr);
                            }
                            drInvoice["Tax"] = invoice19KHCT.Tax == -1 ? "KCT" : invoice19KHCT.Tax + "%";
                            #endregion
                            break;
                        // Layout 4 adds the other-tax and service fields to layout 3's output.
                        case 4:
                            #region case 4
                            for (int i = 0; i < invoice19KHCT_detail.Count; i++)
                            {
                                DataRow dr = ds.Tables[detailTableName].NewRow();
                                dr["STT"] = invoice19KHCT_detail[i].STT;
                                dr["ProductName"] = invoice19KHCT_detail[i].ProductName;
                                dr["Unit"] = invoice19KHCT_detail[i].Unit;
                                dr["Quantity"] = invoice19KHCT_detail[i].Number;
                                dr["Price"] = ToComaCover(invoice19KHCT_detail[i].Price) + checkMoneycode(invoice19KHCT_detail[i].Price, VNDMark);
                                dr["Amount"] = ToComaCover(invoice19KHCT_detail[i].TotalMoney) + checkMoneycode(invoice19KHCT_detail[i].TotalMoney, VNDMark);

                                ds.Tables[detailTableName].Rows.Add(dr);
                            }
                            drInvoice["Tax"] = invoice19KHCT.Tax == -1 ? "KCT" : invoice19KHCT.Tax + "%";

                            // OtherTax, OtherCharges, ServiceCharge, ServiceAmountTax,
                            // TotalServiceAmount and TotalAmount are stored as they stand, without
                            // ToComaCover or the currency suffix. ServiceTax follows the same -1
                            // to "KCT" rule as the header tax.
                            drInvoice["OtherTax"] = invoice19KHCT.OtherTax;
                            drInvoice["OtherCharges"] = invoice19KHCT.OtherCharges;

                            drInvoice["ServiceCharge"] = invoice19KHCT.ServiceCharge;
                            drInvoice["ServiceTax"] = invoice19KHCT.ServiceTax == -1 ? "KCT" : invoice19KHCT.ServiceTax + "%";
                            drInvoice["ServiceAmountTax"] = invoice19KHCT.ServiceAmountTax;
                            drInvoice["TotalServiceAmount"] = invoice19KHCT.TotalServiceAmount;
                            drInvoice["TotalAmount"] = invoice19KHCT.TotalAmount;
                            #endregion
                            break;
                        // Layout 5 fills the surcharge columns as well as every field that layout
                        // 4 fills.
                        case 5:
                            #region case 5
                            for (int i = 0; i < invoice19KHCT_detail.Count; i++)
                            {
                                DataRow dr = ds.Tables[detailTableName].NewRow();
                                dr["STT"] = invoice19KHCT_detail[i].STT;
                                dr["ProductName"] = invoice19KHCT_detail[i].ProductName;
                                dr["Unit"] = invoice19KHCT_detail[i].Unit;
                                dr["Quantity"] = invoice19KHCT_detail[i].Number;
                                dr["Price"] = ToComaCover(invoice19KHCT_detail[i].Price) + checkMoneycode(invoice19KHCT_detail[i].Price, VNDMark);
                                dr["Amount"] = ToComaCover(invoice19KHCT_detail[i].TotalMoney) + checkMoneycode(invoice19KHCT_detail[i].TotalMoney, VNDMark);

                                ds.Tables[detailTableName].Rows.Add(dr);
                            }
                            drInvoice["Tax"] = invoice19KHCT.Tax == -1 ? "KCT" : invoice19KHCT.Tax + "%";

                            // Surcharge values are stored as they stand, without formatting.
                            // SurchargeTax follows the -1 to "KCT" rule.
                            drInvoice["SurchargeFee"] = invoice19KHCT.SurchargeFee;
                            drInvoice["SurchargeTax"] = invoice19KHCT.SurchargeTax == -1 ? "KCT" : invoice19KHCT.SurchargeTax + "%";
                            drInvoice["SurchargeAmountTax"] = invoice19KHCT.SurchargeAmountTax;
                            drInvoice["SurchargeTotal"] = invoice19KHCT.SurchargeTotal;
                            drInvoice["ServiceCharge"] = invoice19KHCT.ServiceCharge;

                            drInvoice["OtherTax"] = invoice19KHCT.OtherTax;
                            drInvoice["OtherCharges"] = invoice19KHCT.OtherCharges;
                            drInvoice["ServiceTax"] = invoice19KHCT.ServiceTax == -1 ? "KCT" : invoice19KHCT.ServiceTax + "%";
                            drInvoice["ServiceAmountTax"] = invoice19KHCT.ServiceAmountTax;
                            drInvoice["TotalServiceAmount"] = invoice19KHCT.TotalServiceAmount;
                            drInvoice["TotalAmount"] = invoice19KHCT.TotalAmount;
                            #endregion
                            break;
                        // Layout 6 computes VAT for each line from that line's own rate. It also
                        // copies the product code, batch number and expiry fields.
                        case 6:
                            #region case 6
                            for (int i = 0; i < invoice19KHCT_detail.Count; i++)
                            {
                                DataRow dr = ds.Tables[detailTableName].NewRow();
                                dr["STT"] = invoice19KHCT_detail[i].STT;
                                dr["ProductName"] = invoice19KHCT_detail[i].ProductName;
                                dr["Unit"] = invoice19KHCT_detail[i].Unit;
                                dr["Quantity"] = invoice19KHCT_detail[i].Number;
                                dr["Price"] = ToComaCover(invoice19KHCT_detail[i].Price) + checkMoneycode(invoice19KHCT_detail[i].Price, VNDMark);
                                dr["Amount"] = ToComaCover(invoice19KHCT_detail[i].TotalMoney) + checkMoneycode(invoice19KHCT_detail[i].TotalMoney, VNDMark);
                                dr["Tax"] = invoice19KHCT_detail[i].Tax == -1 ? "KCT" : invoice19KHCT_detail[i].Tax + "%";
                                // A -1 (KCT) line is taxed at 0, so its VAT is 0 and its total
                                // equals its TotalMoney.
                                decimal? tax = invoice19KHCT_detail[i].Tax == -1 ? 0 : invoice19KHCT_detail[i].Tax;

                                // For example, TotalMoney 200000 at Tax 10 gives DetailVatAmount
                                // 20000 and DetailTotalAmount 220000, each formatted and suffixed
                                // like the other amounts.
                                decimal? vatamount = invoice19KHCT_detail[i].TotalMoney * tax / (decimal)tax_value_show;

                                dr["DetailVatAmount"] = ToComaCover(vatamount) + checkMoneycode(vatamount, VNDMark);
                                decimal? totalamount = vatamount + invoice19KHCT_detail[i].TotalMoney;

                                dr["DetailTotalAmount"] = ToComaCover(totalamount) + checkMoneycode(totalamount, VNDMark);
                                dr["ProductCode"] = invoice19KHCT_detail[i].ProductCode;
                                dr["BatchNo"] = invoice19KHCT_detail[i].BatchNo;
                                dr["ExpiryDate"] = invoice19KHCT_detail[i].ExpiryDate;

                                ds.Tables[detailTableName].Rows.Add(dr);
                            }

                            // The header summary fills the 0, 5 and 10 percent rates, with the 5
                            // and 10 percent totals summed inline. This layout does not assign the
                            // 8 percent columns.
                            drInvoice["AmountNoTax"] = ToComaCover(invoice19KHCT.AmountNoTax) + checkMoneycode(invoice19KHCT.AmountNoTax, VNDMark);
                            drInvoice["AmountNo"] = ToComaCover(invoice19KHCT.AmountNo) + checkMoneycode(invoice19KHCT.AmountNo, VNDMark);


                            drInvoice["AmountNoTax0"] = ToComaCover(invoice19KHCT.AmountNoTax0) + checkMoneycode(invoice19KHCT.AmountNoTax0, VNDMark);
                            drInvoice["Amount0"] = ToComaCover(invoice19KHCT.Amount0) + checkMoneycode(invoice19KHCT.Amount0, VNDMark);

                            drInvoice["AmountNoTax5"] = ToComaCover(invoice19KHCT.AmountNoTax5) + checkMoneycode(invoice19KHCT.AmountNoTax5, VNDMark);
                            drInvoice["AmountTax5"] = ToComaCover(invoice19KHCT.AmountTax5) + checkMoneycode(invoice19KHCT.AmountTax5, VNDMark);
                            drInvoice["Amount5"] = ToComaCover(invoice19KHCT.AmountNoTax5 + invoice19KHCT.AmountTax5) + checkMoneycode(invoice19KHCT.AmountNoTax5 + invoice19KHCT.AmountTax5, VNDMark);

                            drInvoice["AmountNoTax10"] = ToComaCover(invoice19KHCT.AmountNoTax10) + checkMoneycode(invoice19KHCT.AmountNoTax10, VNDMark);
                            drInvoice["AmountTax10"] = ToComaCover(invoice19KHCT.AmountTax10) + checkMoneycode(invoice19KHCT.AmountTax10, VNDMark);
                            drInvoice["Amount10"] = ToComaCover(invoice19KHCT.AmountNoTax10 + invoice19KHCT.AmountTax10) + checkMoneycode(invoice19KHCT.AmountNoTax10 + invoice19KHCT.AmountTax10, VNDMark);

                            // The delivery address, customer code, PO number and system number are
                            // copied in this layout only.
                            drInvoice["DeliveryAdd"] = invoice19KHCT.DeliveryAdd;
                            drInvoice["CustomerCode"] = invoice19KHCT.CustomerCode;
                            drInvoice["PONo"] = invoice19KHCT.PONo;
                            drInvoice["SystemNo"] = invoice19KHCT.SystemNo;
                            #endregion
                            break;
                        // Layout 7 stores ServiceCharge under SecurityCharges and sets
                        // AirportCharges to an empty string, alongside the other-tax fields.
                        case 7:
                            #region case 7
                            for (int i = 0; i < invoice19KHCT_detail.Count; i++)
                            {
                                DataRow dr = ds.Tables[detailTableName].NewRow();
                                dr["STT"] = invoice19KHCT_detail[i].STT;
                                dr["ProductName"] = invoice19KHCT_detail[i].ProductName;
                                dr["Unit"] = invoice19KHCT_detail[i].Unit;
                                dr["Quantity"] = invoice19KHCT_detail[i].Number;
                                dr["Price"] = ToComaCover(invoice19KHCT_detail[i].Price) + checkMoneycode(invoice19KHCT_detail[i].Price, VNDMark);
                                dr["Amount"] = ToComaCover(invoice19KHCT_detail[i].TotalMoney) + checkMoneycode(invoice19KHCT_detail[i].TotalMoney, VNDMark);

                                ds.Tables[detailTableName].Rows.Add(dr);
                            }

                            drInvoice["Tax"] = invoice19KHCT.Tax == -1 ? "KCT" : invoice19KHCT.Tax + "%";

                            drInvoice["SecurityCharges"] = invoice19KHCT.ServiceCharge;
                            drInvoice["AirportCharges"] = "";
                            drInvoice["OtherTax"] = invoice19KHCT.OtherTax;
                            drInvoice["OtherCharges"] = invoice19KHCT.OtherCharges;
                            #endregion
                            break;
                        // Layout 8 computes per-line VAT the same way as layout 6, including the 0
                        // rate for KCT lines. It writes the results to AmountTax and
                        // TotalMoneyAfterTax rather than the Detail columns.
                        case 8:
                            #region case 8
                            for (int i = 0; i < invoice19KHCT_detail.Count; i++)
                            {
                                DataRow dr = ds.Tables[detailTableName].NewRow();
                                dr["STT"] = invoice19KHCT_detail[i].STT;
                                dr["ProductName"] = invoice19KHCT_detail[i].ProductName;
                                dr["Unit"] = invoice19KHCT_detail[i].Unit;
                                dr["Quantity"] = invoice19KHCT_detail[i].Number;
                                dr["Price"] = ToComaCover(invoice19KHCT_detail[i].Price) + checkMoneycode(invoice19KHCT_detail[i].Price, VNDMark);
                                dr["Amount"] = ToComaCover(invoice19KHCT_detail[i].TotalMoney) + checkMoneycode(invoice19KHCT_detail[i].TotalMoney, VNDMark);

                                dr["Tax"] = invoice19KHCT_detail[i].Tax == -1 ? "KCT" : invoice19KHCT_detail[i].Tax + "%";
                                decimal? tax = invoice19KHCT_detail[i].Tax == -1 ? 0 : invoice19KHCT_detail[i].Tax;

                                decimal? vatamount = invoice19KHCT_detail[i].TotalMoney * tax / (decimal)tax_value_show;

                                dr["AmountTax"] = ToComaCover(vatamount) + checkMoneycode(vatamount, VNDMark);

                                decimal? totalamount = vatamount + invoice19KHCT_detail[i].TotalMoney;

                                dr["TotalMoneyAfterTax"] = ToComaCover(totalamount) + checkMoneycode(totalamount, VNDMark);

                                ds.Tables[detailTableName].Rows.Add(dr);
                            }

                            drInvoice["AmountNoTax"] = ToComaCover(invoice19KHCT.AmountNoTax) + checkMoneycode(invoice19KHCT.AmountNoTax, VNDMark);
                            drInvoice["AmountNo"] = ToComaCover(invoice19KHCT.AmountNo) + checkMoneycode(invoice19KHCT.AmountNo, VNDMark);


                            drInvoice["AmountNoTax0"] = ToComaCover(invoice19KHCT.AmountNoTax0) + checkMoneycode(invoice19KHCT.AmountNoTax0, VNDMark);
                            drInvoice["Amount0"] = ToComaCover(invoice19KHCT.Amount0) + checkMoneycode(invoice19KHCT.Amount0, VNDMark);

                            drInvoice["AmountNoTax5"] = ToComaCover(invoice19KHCT.AmountNoTax5) + checkMoneycode(invoice19KHCT.AmountNoTax5, VNDMark);
                            drInvoice["AmountTax5"] = ToComaCover(invoice19KHCT.AmountTax5) + checkMoneycode(invoice19KHCT.AmountTax5, VNDMark);
                            drInvoice["Amount5"] = ToComaCover(invoice19KHCT.AmountNoTax5 + invoice19KHCT.AmountTax5) + checkMoneycode(invoice19KHCT.AmountNoTax5 + invoice19KHCT.AmountTax5, VNDMark);

                            drInvoice["AmountNoTax10"] = ToComaCover(invoice19KHCT.AmountNoTax10) + checkMoneycode(invoice19KHCT.AmountNoTax10, VNDMark);
                            drInvoice["AmountTax10"] = ToComaCover(invoice19KHCT.AmountTax10) + checkMoneycode(invoice19KHCT.AmountTax10, VNDMark);
                            drInvoice["Amount10"] = ToComaCover(invoice19KHCT.AmountNoTax10 + invoice19KHCT.AmountTax10) + checkMoneycode(invoice19KHCT.AmountNoTax10 + invoice19KHCT.AmountTax10, VNDMark);


                            // AuthorisedCollection and TextTotalMoneyEn are copied as they stand.
                            // Total holds the formatted TotalMoney, the same text the common tail
                            // writes to TotalMoney.
                            drInvoice["AuthorisedCollection"] = invoice19KHCT.AuthorisedCollection;

                            drInvoice["Total"] = ToComaCover(invoice19KHCT.TotalMoney) + checkMoneycode(invoice19KHCT.TotalMoney, VNDMark);
                            drInvoice["TextTotalMoneyEn"] = invoice19KHCT.TextTotalMoneyEn;
                            #endregion
                            break;
                        // Layout 9 adds no detail rows. It fills the DauKy, CuoiKy, TieuThu,
                        // DonGia and ThanhTien columns for SinhHoat, HanhChanh and DichVu from
                        // model properties of the same names. DateOfInvoiceNT, DateOfInvoiceTN and
                        // the three Tong columns are set to empty strings.
                        case 9:
                            #region case 9
                            drInvoice["DateOfInvoiceNT"] = "";
                            drInvoice["CompanyId"] = invoice19KHCT.CompanyId;
                            drInvoice["DauKyTong"] = "";
                            drInvoice["CuoiKyTong"] = "";
                            drInvoice["TieuThuTong"] = "";
                            // These two columns read properties whose names differ from the column
                            // names: PhiBaoVeMoitruong and PhiDichVuMoiTruongRung.
                            drInvoice["PhiBaoVeMoiTruong"] = invoice19KHCT.PhiBaoVeMoitruong;
                            drInvoice["PhiDichVuMoiTruong"] = invoice19KHCT.PhiDichVuMoiTruongRung;
                            drInvoice["ThueTaiNguyenNuoc"] = invoice19KHCT.ThueTaiNguyenNuoc;
                            drInvoice["DauKySinhHoat"] = invoice19KHCT.DauKySinhHoat;
                            drInvoice["CuoiKySinhHoat"] = invoice19KHCT.CuoiKySinhHoat;
                            drInvoice["TieuThuSinhHoat"] = invoice19KHCT.TieuThuSinhHoat;
                            drInvoice["DonGiaSinhHoat"] = invoice19KHCT.DonGiaSinhHoat;
                            drInvoice["ThanhTienSinhHoat"] = invoice19KHCT.ThanhTienSinhHoat;
                            drInvoice["DauKyHanhChanh"] = invoice19KHCT.DauKyHanhChanh;
                            drInvoice["CuoiKyHanhChanh"] = invoice19KHCT.CuoiKyHanhChanh;
                            drInvoice["TieuThuHanhChanh"] = invoice19KHCT.TieuThuHanhChanh;
                            drInvoice["DonGiaHanhChanh"] = invoice19KHCT.DonGiaHanhChanh;
                            drInvoice["ThanhTienHanhChanh"] = invoice19KHCT.ThanhTienHanhChanh;
                            drInvoice["DauKyDichVu"] = invoice19KHCT.DauKyDichVu;
                            drInvoice["CuoiKyDichVu"] = invoice19KHCT.CuoiKyDichVu;
                            drInvoice["TieuThuDichVu"] = invoice19KHCT.TieuThuDichVu;
                            drInvoice["DonGiaDichVu"] = invoice19KHCT.DonGiaDichVu;
                            drInvoice["ThanhTienDichVu"] = invoice19KHCT.ThanhTienDichVu;
                            drInvoice["DateOfInvoiceTN"] = "";
                            // TongThanhTienSauThue gets the formatted TotalMoney, the same text
                            // the common tail later writes to TotalMoney.
                            drInvoice["TongThanhTienSauThue"] = ToComaCover(invoice19KHCT.TotalMoney) + checkMoneycode(invoice19KHCT.TotalMoney, VNDMark);

                            #endregion
                            break;
                        // Layout 10 maps lines like layout 1, to Number and TotalMoney, and adds
                        // SoLo and HanDung to each line. It uses the simpler header tax label,
                        // which has no -2 or DeductTax handling.
                        case 10:
                            #region case 10
                            for (int i = 0; i < invoice19KHCT_detail.Count; i++)
                            {
                                DataRow dr = ds.Tables[detailTableName].NewRow();
                                dr["STT"] = invoice19KHCT_detail[i].STT;
                                dr["ProductName"] = invoice19KHCT_detail[i].ProductName;
                                dr["Unit"] = invoice19KHCT_detail[i].Unit;
                                dr["Number"] = invoice19KHCT_detail[i].Number;
                                dr["Price"] = ToComaCover(invoice19KHCT_detail[i].Price) + checkMoneycode(invoice19KHCT_detail[i].Price, VNDMark);
                                dr["TotalMoney"] = ToComaCover(invoice19KHCT_detail[i].TotalMoney) + checkMoneycode(invoice19KHCT_detail[i].TotalMoney, VNDMark);
                                // The column was added as SoLo. The lookup by "Solo" still finds
                                // it because DataColumnCollection falls back to a case-insensitive
                                // match when no name matches exactly.
                                dr["Solo"] = invoice19KHCT_detail[i].SoLo;
                                dr["HanDung"] = invoice19KHCT_detail[i].HanDung;

                                ds.Tables[detailTableName].Rows.Add(dr);
                            }
                            drInvoice["Tax"] = invoice19KHCT.Tax == -1 ? "KCT" : invoice19KHCT.Tax + "%";
                            #endregion
                            break;
                        // Leaves the detail table empty and adds no layout-specific header fields.
                        default:
                            break;
                    }
            }

            // InvoiceType 2 has no sub-layouts. Lines use Number and TotalMoney, and the header's
            // TotalAmount holds the formatted TotalMoney.
            if (invoice19KHCT.InvoiceType == 2)
            {
                for (int i = 0; i < invoice19KHCT_detail.Count; i++)
                {
                    DataRow dr = ds.Tables[detailTableName].NewRow();
                    dr["STT"] = invoice19KHCT_detail[i].STT;
                    dr["ProductName"] = invoice19KHCT_detail[i].ProductName;
                    dr["Unit"] = invoice19KHCT_detail[i].Unit;
                    dr["Number"] = invoice19KHCT_detail[i].Number;
                    dr["Price"] = ToComaCover(invoice19KHCT_detail[i].Price) + checkMoneycode(invoice19KHCT_detail[i].Price, VNDMark);
                    dr["TotalMoney"] = ToComaCover(invoice19KHCT_detail[i].TotalMoney) + checkMoneycode(invoice19KHCT_detail[i].TotalMoney, VNDMark);

                    ds.Tables[detailTableName].Rows.Add(dr);
                }

                drInvoice["TotalAmount"] = ToComaCover(invoice19KHCT.TotalMoney) + checkMoneycode(invoice19KHCT.TotalMoney, VNDMark);
            }

            // InvoiceType 4, whose tables are named Invoice and InvoiceDetail, fills the Maneuver,
            // transport, contract, supplier and place header columns.
            if (invoice19KHCT.InvoiceType == 4)
            {
                drInvoice["ManeuverCommandNo"] = invoice19KHCT.ManeuverCommandNo;
                drInvoice["ManeuverCommandDate"] = invoice19KHCT.ManeuverCommandDate;
                drInvoice["ManeuverCommandDepartment"] = invoice19KHCT.ManeuverCommandDepartment;
                drInvoice["ManeuverAbout"] = invoice19KHCT.ManeuverAbout;
                drInvoice["TransporterName"] = invoice19KHCT.TransporterName;
                drInvoice["ContractNo"] = invoice19KHCT.ContractNo;
                drInvoice["ModesofTransport"] = invoice19KHCT.ModesofTransport;
                drInvoice["PlaceofExport"] = invoice19KHCT.PlaceofExport;
                drInvoice["Supplier"] = invoice19KHCT.Supplier;
                drInvoice["PlaceofImport"] = invoice19KHCT.PlaceofImport;
                // TotalAmount gets the formatted TotalMoney, as for InvoiceType 2.
                drInvoice["TotalAmount"] = ToComaCover(invoice19KHCT.TotalMoney) + checkMoneycode(invoice19KHCT.TotalMoney, VNDMark);

                for (int i = 0; i < invoice19KHCT_detail.Count; i++)
                {
                    DataRow dr = ds.Tables[detailTableName].NewRow();
                    dr["STT"] = invoice19KHCT_detail[i].STT;
                    dr["ProductName"] = invoice19KHCT_detail[i].ProductName;
                    dr["Unit"] = invoice19KHCT_detail[i].Unit;
                    // Each line's Number goes to Quantity and its TotalMoney to TotalAmount.
                    // Product code and the import and export quantities are copied as they stand.
                    dr["Quantity"] = invoice19KHCT_detail[i].Number;
                    dr["Price"] = ToComaCover(invoice19KHCT_detail[i].Price) + checkMoneycode(invoice19KHCT_detail[i].Price, VNDMark);
                    dr["TotalAmount"] = ToComaCover(invoice19KHCT_detail[i].TotalMoney) + checkMoneycode(invoice19KHCT_detail[i].TotalMoney, VNDMark);
                    dr["ProductCode"] = invoice19KHCT_detail[i].ProductCode;
                    dr["QuantityImport"] = invoice19KHCT_detail[i].QuantityImport;
                    dr["QuantityExport"] = invoice19KHCT_detail[i].QuantityExport;
                    ds.Tables[detailTableName].Rows.Add(dr);
                }
            }

            // Every invoice type reaches this common tail. For an InvoiceType other than 1, 2 or
            // 4, only the common fields above and these totals are set, and the detail table stays
            // empty.
            drInvoice["MoneyTax"] = ToComaCover(invoice19KHCT.MoneyTax) + checkMoneycode(invoice19KHCT.MoneyTax, VNDMark);
            drInvoice["TotalMoneyNoTax"] = ToComaCover(invoice19KHCT.TotalMoneyNoTax) + checkMoneycode(invoice19KHCT.TotalMoneyNoTax, VNDMark);
            drInvoice["TotalMoney"] = ToComaCover(invoice19KHCT.TotalMoney) + checkMoneycode(invoice19KHCT.TotalMoney, VNDMark);


            // TextTotalMoney and PaymentTerm are copied as they stand.
            drInvoice["TextTotalMoney"] = invoice19KHCT.TextTotalMoney;
            drInvoice["PaymentTerm"] = invoice19KHCT.PaymentTerm;
            // buyer_sign is stored exactly as the caller passed it, with no date formatting.
            drInvoice["DateofSign"] = buyer_sign;
            // The footer must be set before IvoiceCode, because IvoiceCode reads it back from the
            // row.
            drInvoice["WebsiteFooter"] = "https://invoice-portal.example";
            // InvoiceNumber is padded with leading zeros to seven characters, so 123 becomes
            // "0000123". A longer number is kept whole, because PadLeft never truncates.
            drInvoice["InvoiceNumber"] = invoice19KHCT.InvoiceNumber.ToString().PadLeft(7, '0');
            // The single DateofInvoice argument fills all three placeholders: two-digit day,
            // two-digit month and four-digit year.
            drInvoice["DateofInvoice"] = String.Format("Ngày {0:dd} tháng {0:MM} năm {0:yyyy}", invoice19KHCT.DateofInvoice);
            // Combines the model's IvoiceCode with the footer that is currently in the row.
            drInvoice["IvoiceCode"] = string.Format("Mã nhận hóa đơn: {0} Tra cứu tại website: {1}", invoice19KHCT.IvoiceCode, drInvoice["WebsiteFooter"]);

            //conver date
            drInvoice["ConvertDate"] = ToDD_MM_YYYY(invoice19KHCT.ConvertDate);

            // For XML78 the footer is replaced and IvoiceCode is rebuilt, because the text
            // composed above already contains the earlier footer.
            if (XML_id == "XML78")
            {
                drInvoice["WebsiteFooter"] = "http://invoice-search.example";
                drInvoice["IvoiceCode"] = string.Format("Mã nhận hóa đơn: {0} Tra cứu tại website: {1}", invoice19KHCT.IvoiceCode, drInvoice["WebsiteFooter"]);
            }

            // The header and seller rows are added last, so each call adds exactly one of each.
            // Detail rows were already added inside the branches.
            ds.Tables[invoiceTableName].Rows.Add(drInvoice);
            ds.Tables["CusivoiceTempt"].Rows.Add(drCusivoiceTemptTable);
            // The caller's DataSet is changed in place and the same instance is returned.
            return ds;
        }
    }
}
