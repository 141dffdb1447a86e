/*
 * Opens a signed invoice XML file, checks its embedded signatures, and works out which of several
 * invoice formats it holds. When online lookup is enabled and the network is up, it asks the
 * server for the matching invoice and shows it in a ViewXMLOnline window. If lookup is off, the
 * network is down or the lookup fails, it parses the file locally with the map methods and shows
 * it in a ViewXMLOffline window. The file also fills the template and status lists for the
 * processing form, copies streams, widens folder permissions, and ends the application when the
 * main window closes.
 */
using AutoUpdaterDotNET;
using Einvoince.Domain;
using Einvoince.Domain.KH;
using Einvoince.Domain.TCT;
using BradaVio.Models;
using Library;
using Library.FileHelpers;
using Library.Web;
using log4net;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Security.Principal;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace BradaVio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Base address for the older lookup service. It is joined directly to relative paths such
        /// as "api/Invoice/GetInvoice", so it needs its own trailing separator.
        /// </summary>
        private string apilink;
        /// <summary>
        /// Base address used for TT78 files, those carrying a PBan value, and joined to relative
        /// paths in the same way as apilink.
        /// </summary>
        private string api78link;
        /// <summary>
        /// Online lookup switch, compared against "On" and "Off". With the network up, any other
        /// value makes HandleFileOpen run neither the online branch nor the offline fallback.
        /// </summary>
        private string tracuuOnline;
        /// <summary>
        /// When "On", the status list gains an extra "not yet issued" entry, which shifts the index
        /// of every status after it.
        /// </summary>
        private string taihoadonchuaphathanh;
        /// <summary>
        /// Service base chosen by LoadProcessForm; it is reassigned on each call.
        /// </summary>
        private string Link { get; set; }
        /// <summary>
        /// Supplies the user token that LoadProcessForm sends with the template request.
        /// </summary>
        MainModel model;

        /// <summary>
        /// Filled by LoadProcessForm with distinct template codes. Entries are appended and never
        /// cleared here.
        /// </summary>
        public ObservableCollection<string> Samples { get; set; }
        /// <summary>
        /// Filled by LoadProcessForm with status names, appended in the same way as Samples.
        /// </summary>
        public ObservableCollection<string> Status { get; set; }

        /// <summary>
        /// Verification must pass before anything is shown. The status code then picks the path: 1
        /// is the customer format, 2 the tax-authority format, 3 a file with no lookup code, and 0
        /// anything unrecognised. The online branch runs first, and the offline branch runs
        /// afterwards only when it is needed.
        /// </summary>
        private void HandleFileOpen(string file)
        {
            XmlDocument doc = new XmlDocument();

            // Set when the file holds more than one certificate, which the viewers read as an
            // adjusted invoice.
            bool daDieuChinh = false;
            string ngaydieuchinh = "";

            // Holds the certificate from the last Import in the loop and is passed to whichever
            // viewer opens.
            X509Certificate2 x509 = new X509Certificate2();
            // Stays false unless a verification completes, so a file with no X509Certificate
            // element stops at the check below.
            bool check = false;
            try
            {
                doc.Load(file);


                XmlNodeList nodeList = doc.GetElementsByTagName("X509Certificate");

                

                // A second certificate marks a later signing. Its SigningTime, the second such
                // element, becomes the adjustment date, and a missing second SigningTime throws
                // into the catch below.
                if (nodeList.Count > 1)
                {
                    daDieuChinh = true;
                    ngaydieuchinh = doc.GetElementsByTagName("SigningTime")[1].InnerText;
                }

                XmlNodeList nodeListSignature = doc.GetElementsByTagName("Signature");
                for (int i = 0; i < nodeList.Count; i++)
                {
                    // document and doc are the same object, so the removal below changes doc for
                    // every later step, including the offline parse.
                    XmlDocument document = doc;
                    // With exactly two signatures, the second one is removed on the first pass so
                    // that the first signature is checked against the document as it stood before
                    // the second signing.
                    if (nodeListSignature.Count == 2)
                    {
                        if (i == 0)
                        {
                            var nodetoremove = document.GetElementsByTagName("Signature")[1];
                            nodetoremove.ParentNode.RemoveChild(nodetoremove);
                        }
                    }

                    SignedXml signed = new SignedXml(document);
                    signed.LoadXml((XmlElement)nodeListSignature[i]);

                    // The certificate element's text, taken as ASCII bytes, is what gets imported
                    // here and again inside Verify.
                    byte[] rawData = System.Text.Encoding.ASCII.GetBytes(nodeList[i].InnerXml);

                    x509.Import(rawData);

                    // check is overwritten on each pass, so after the loop it holds the result of
                    // the last signature verified.
                    check = Verify(signed, rawData);
                }


            }
            catch (Exception exx)
            {
                // Any failure in loading or verifying lands here, and check keeps whatever value
                // it had when the exception occurred.
                writeErrorLog(exx);
                MessageBox.Show("HÓA ĐƠN ĐÃ BỊ CHỈNH SỬA");
            }

            var status = 0;
            if (!check)
            {
                MessageBox.Show("File XML đã chỉnh sửa");
                return;
            }
            // Only a file with exactly one HDon element is classified. Otherwise status stays 0.
            if (doc.GetElementsByTagName("HDon").Count == 1)
            {
                try
                {
                    if (doc.GetElementsByTagName("HDon")[0].Attributes.Count > 0)
                    {
                        var version = doc.GetElementsByTagName("HDon")[0].Attributes["Id"].Value;
                        // For example, Id "92TBTCT" gives status 2. A HDon element with attributes
                        // but no Id throws here, and the catch then treats the file as status 1.
                        status = version == "19KHCT" ? 1 : version == "92TBTCT" ? 2 : 0;
                    }
                }
                catch
                {
                    status = 1;
                }
            }

            bool retry = false;
            // Online lookup needs both a live network interface and the switch set exactly to
            // "On".
            if (NetworkInterface.GetIsNetworkAvailable() && tracuuOnline == "On")
            {
                string invoiceCode = string.Empty;
                if (status == 1)
                {
                    try
                    {
                        XmlSerializer ser = new XmlSerializer(typeof(Einvoince.Domain.KH.HDon));
                        using (TextReader reader = new StringReader(doc.OuterXml))
                        {
                            var hdon = (Einvoince.Domain.KH.HDon)ser.Deserialize(reader);
                            // If no TTin entry has TTruong "IvoiceCode", FirstOrDefault yields
                            // null and the member access throws. The catch logs it and invoiceCode
                            // stays empty.
                            invoiceCode = hdon.DLHDon.TTChung.TTKhac.TTin.FirstOrDefault(e => e.TTruong == "IvoiceCode").DLieu;
                        }
                    }
                    catch (Exception ex)
                    {
                        writeErrorLog(ex);
                    }
                }
                else if (status == 2)
                {
                    try
                    {
                        XmlSerializer ser = new XmlSerializer(typeof(Einvoince.Domain.TCT.HDon));
                        using (TextReader reader = new StringReader(doc.OuterXml))
                        {
                            var hdon = (Einvoince.Domain.TCT.HDon)ser.Deserialize(reader);
                            // The tax-authority format carries the lookup code directly in MTCuu.
                            invoiceCode = hdon.DLHDon.TTChung.MTCuu;
                        }
                    }
                    catch (Exception ex)
                    {
                        writeErrorLog(ex);
                    }
                }

                // A nonblank code is sent to apilink. Any failure or an empty reply sets retry, so
                // the offline view is shown instead.
                if (!string.IsNullOrWhiteSpace(invoiceCode))
                {
                    try
                    {
                        Einvoince.Domain.InvoiceModel invoice = null;
                        ApiHelper api = new ApiHelper();
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param["invoiceCode"] = invoiceCode;
                        var response = api.Get(apilink + "api/Invoice/GetInvoice", param);
                        if (response != null)
                        {
                            invoice = new JavaScriptSerializer().Deserialize<Einvoince.Domain.InvoiceModel>(response.ToString());
                        }
                        if (invoice != null)
                        {
                            // Mode 2 opens the online view by lookup code, with no invoice object
                            // passed in.
                            ViewXMLOnline online = new ViewXMLOnline(x509, null, invoiceCode, "", 2);
                            online.Show();
                        }
                        else
                            retry = true;
                    }
                    catch (Exception ex)
                    {
                        writeErrorLog(ex);
                        MessageBox.Show(Ultility.TraceInformation(ex));
                        retry = true;
                    }
                }
                else
                {
                    // Setting status to 3 also steers a later offline fallback into its last
                    // branch, even when the file was first classed as 1 or 2 but gave no lookup
                    // code.
                    status = 3;
                    XMLHelper helper = new XMLHelper(doc.OuterXml);
                    // A PBan value marks a TT78 file, which is looked up on api78link by tax code,
                    // template, symbol and number.
                    if (!string.IsNullOrEmpty(helper.GetValue("PBan", false)))
                    {
                        try
                        {
                            ApiHelper api78 = new ApiHelper();
                            Dictionary<string, object> param78 = new Dictionary<string, object>();
                            param78["taxCode"] = helper.GetValue("MST", false);
                            param78["temptCode"] = helper.GetValue("KHMSHDon", false);
                            param78["symbol"] = helper.GetValue("KHHDon", false);
                            param78["invoiceNumber"] = helper.GetValue("|SHDon", false);
                            var response78 = api78.Get(api78link + "api/Invoice/GetInvoice", param78);
                            if (response78 != null)
                            {
                                var invoice78 = JsonHelper.DeserializeObject<InvoiceModel>(response78.ToString());
                                if (invoice78 != null)
                                {
                                    // The online view is opened with the code and seller tax code
                                    // taken from the server's reply, not from the file.
                                    ViewXMLOnline online = new ViewXMLOnline(x509, null, invoice78.IvoiceCode, invoice78.SellerTaxCode, status);
                                    online.Show();
                                }
                                else
                                    retry = true;
                            }
                            else
                                retry = true;
                        }
                        catch (Exception ex)
                        {
                            writeErrorLog(ex);
                            retry = true;
                        }
                    }
                    else
                    {
                        string templatecode = string.Empty;
                        string symbol = string.Empty;
                        string taxcode = string.Empty;
                        string number = string.Empty;

                        // Older layout: the template, symbol and tax code come from the children
                        // of CusivoiceTempt, and the number comes from an element spelled "Ivoice"
                        // or "Invoice".
                        XmlNode nodetemp = doc.GetElementsByTagName("CusivoiceTempt")[0];
                        if (nodetemp != null)
                        {
                            foreach (XmlNode itemnode in nodetemp.ChildNodes)
                            {
                                if (itemnode.Name == "TemptCode")
                                {
                                    templatecode = itemnode.InnerText;
                                }
                                else if (itemnode.Name == "Symbol")
                                {
                                    symbol = itemnode.InnerText;
                                }
                                else if (itemnode.Name == "Taxcode")
                                {
                                    taxcode = itemnode.InnerText;
                                }
                            }

                            XmlNode nodeIvoice = doc.GetElementsByTagName("Ivoice")[0];
                            if (nodeIvoice == null)
                            {
                                nodeIvoice = doc.GetElementsByTagName("Invoice")[0];
                            }

                            foreach (XmlNode itemnode in nodeIvoice.ChildNodes)
                            {
                                if (itemnode.Name == "InvoiceNumber")
                                {
                                    number = itemnode.InnerText;
                                }
                            }
                            Einvoince.Domain.InvoiceModel invoice = null;
                            try
                            {
                                ApiHelper api = new ApiHelper();
                                Dictionary<string, object> param = new Dictionary<string, object>();
                                param["invoiceNumber"] = number;
                                param["temptCode"] = templatecode;
                                param["symbol"] = symbol;
                                param["taxCode"] = taxcode;
                                var response = api.Get(apilink + "api/Invoice/GetInvoice", param);
                                if (response != null)
                                {
                                    invoice = new JavaScriptSerializer().Deserialize<Einvoince.Domain.InvoiceModel>(response.ToString());
                                }
                                if (invoice != null)
                                {
                                    // Mode 1 hands the fetched invoice object itself to the
                                    // viewer.
                                    ViewXMLOnline online = new ViewXMLOnline(x509, invoice, "", taxcode, 1);
                                    online.Show();
                                }
                                else
                                    retry = true;

                            }
                            catch (Exception ex)
                            {
                                writeErrorLog(ex);
                                MessageBox.Show(ex.Message);
                                retry = true;
                            }
                        }
                        else
                        {
                            // Without a CusivoiceTempt node, retry stays false, so this message is
                            // the only result and no offline view opens.
                            MessageBox.Show("Hóa đơn đã chỉnh sửa");
                        }
                    }
                }

            }



            // Runs when the network is down, when the switch is "Off", or when an online attempt
            // set retry.
            if (!NetworkInterface.GetIsNetworkAvailable() || tracuuOnline == "Off" || retry)
            {
                if (status == 1)
                {
                    try
                    {

                        XmlSerializer serializer = new XmlSerializer(typeof(Einvoince.Domain.KH.HDon));
                        using (TextReader reader = new StringReader(doc.OuterXml))
                        {
                            var hdon = (Einvoince.Domain.KH.HDon)serializer.Deserialize(reader);

                            var iv = Map19toinvoice(hdon);

                            // A Tax of -3 from Map19toinvoice triggers a per-rate breakdown taken
                            // from the LTSuat summary entries.
                            if (iv.Tax == -3)
                            {
                                var taxcode = "";
                                // With several rate entries, each rate fills its own amount
                                // fields. The "X 70%" rates share the fields of their base rate,
                                // so a later entry overwrites an earlier one with the same base.
                                if (hdon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.Count > 1)
                                {
                                    foreach (var item in hdon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat)
                                    {
                                        // "KCT" and a single backslash both count as not taxed.
                                        if (item.TSuat == "KCT" || item.TSuat == "\\")
                                        {
                                            iv.AmountNoTax = Convert.ToDecimal(item.ThTien);
                                            iv.AmountNo = Convert.ToDecimal(item.ThTien);
                                        }
                                        else if (item.TSuat == "0%")
                                        {
                                            iv.AmountNoTax0 = Convert.ToDecimal(item.ThTien);
                                            iv.Amount0 = Convert.ToDecimal(item.ThTien);
                                        }
                                        else if (item.TSuat == "5%")
                                        {
                                            iv.AmountNoTax5 = Convert.ToDecimal(item.ThTien);
                                            iv.AmountTax5 = Convert.ToDecimal(item.TThue);
                                            // Gross equals net plus tax, for example 1000 + 50 =
                                            // 1050.
                                            iv.Amount5 = iv.AmountNoTax5 + iv.AmountTax5;
                                        }
                                        else if (item.TSuat == "8%")
                                        {
                                            iv.AmountNoTax8 = Convert.ToDecimal(item.ThTien);
                                            iv.AmountTax8 = Convert.ToDecimal(item.TThue);
                                            iv.Amount8 = iv.AmountNoTax8 + iv.AmountTax8;
                                        }
                                        else if (item.TSuat == "10%")
                                        {
                                            iv.AmountNoTax10 = Convert.ToDecimal(item.ThTien);
                                            iv.AmountTax10 = Convert.ToDecimal(item.TThue);
                                            iv.Amount10 = iv.AmountNoTax10 + iv.AmountTax10;
                                        }
                                        else if (item.TSuat == "5% X 70%")
                                        {
                                            iv.AmountNoTax5 = Convert.ToDecimal(item.ThTien);
                                            iv.AmountTax5 = Convert.ToDecimal(item.TThue);
                                            iv.Amount5 = iv.AmountNoTax5 + iv.AmountTax5;
                                        }
                                        else if (item.TSuat == "10% X 70%")
                                        {
                                            iv.AmountNoTax10 = Convert.ToDecimal(item.ThTien);
                                            iv.AmountTax10 = Convert.ToDecimal(item.TThue);
                                            iv.Amount10 = iv.AmountNoTax10 + iv.AmountTax10;
                                        }
                                    }
                                }
                                else if (hdon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.Count == 1)
                                {
                                    // Only a single-entry summary sets taxcode. A multi-entry
                                    // breakdown therefore leaves Tax at -3.
                                    taxcode = hdon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat.FirstOrDefault().TSuat;
                                }

                                // A single "10% X 70%" entry becomes Tax 10 with DeductTax 70, and
                                // "5% X 70%" becomes 5 and 70. Other single rates leave Tax
                                // unchanged.
                                if (taxcode == "10% X 70%")
                                {
                                    iv.Tax = 10;
                                    iv.DeductTax = 70;
                                }
                                else if (taxcode == "5% X 70%")
                                {
                                    iv.Tax = 5;
                                    iv.DeductTax = 70;
                                }
                            }

                            // Each line item becomes one detail row, with non-positive goods types
                            // stored as 1.
                            var ivdt = Map19Details(hdon.DLHDon.NDHDon.DSHHDVu.HHDVu);

                            ViewXMLOffline offline = new ViewXMLOffline("19KHCT", iv, ivdt, daDieuChinh, ngaydieuchinh, x509);
                            offline.Show();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (status == 2)
                {
                    try
                    {

                        XmlSerializer serializer = new XmlSerializer(typeof(Einvoince.Domain.TCT.HDon));
                        using (TextReader reader = new StringReader(doc.OuterXml))
                        {
                            var hdon = (Einvoince.Domain.TCT.HDon)serializer.Deserialize(reader);

                            // Header and lines come from the two shown tax-authority maps. A parse
                            // error in RevertMoney ends up in the empty catch, and no window
                            // opens.
                            var iv = Map92toinvoice(hdon);
                            var ivdt = Map92Details(hdon.DLHDon.NDHDon.DSHHDVu.HHDVu);

                            ViewXMLOffline offline = new ViewXMLOffline("92TBTCT", iv, ivdt, daDieuChinh, ngaydieuchinh, x509);
                            offline.Show();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    XMLHelper xmlhelper = new XMLHelper(doc.OuterXml);
                    // TT78 files are parsed and shown here, and the method returns without
                    // reaching the DataSet fallback.
                    if (!string.IsNullOrEmpty(xmlhelper.GetValue("PBan", false)))
                    {
                        try
                        {

                            XmlSerializer serializer = new XmlSerializer(typeof(Einvoince.Domain.XML.TT78.HDon.HDon));
                            using (TextReader reader = new StringReader(doc.OuterXml))
                            {
                                var hdon = (Einvoince.Domain.XML.TT78.HDon.HDon)serializer.Deserialize(reader);

                                var iv = Map78toinvoiceN(hdon);
                                var ivdt = Map78DetailsN(hdon.DLHDon.NDHDon.DSHHDVu.HHDVu);

                                ViewXMLOffline offline78 = new ViewXMLOffline("XML78", iv, ivdt, daDieuChinh, ngaydieuchinh, x509);
                                offline78.Show();
                            }
                        }
                        catch (Exception ex)
                        {
                            writeErrorLog(ex);
                        }
                        return;
                    }
                    // Last resort for unrecognised layouts: after the first signature is removed,
                    // the remaining XML is loaded into a DataSet and shown as tables.
                    DataSet dataSet = new DataSet();
                    XmlNodeList nodeListSignature = doc.GetElementsByTagName("Signature");
                    nodeListSignature[0].ParentNode.RemoveChild(nodeListSignature[0]);
                    StringReader theReader = new StringReader(doc.InnerXml);

                    dataSet.ReadXml(theReader);
                    ViewXMLOffline offline = new ViewXMLOffline(dataSet, daDieuChinh, x509);
                    offline.Show();


                }
            }
        }
        /// <summary>
        /// Verifies with the public key of the supplied certificate only, through an RSA provider
        /// rebuilt from its public XML form. The first CheckSignature result is discarded, and the
        /// value returned comes from the second call.
        /// </summary>
        private bool Verify(SignedXml signed, byte[] rawdata)
        {
            var x509 = new X509Certificate2();
            x509.Import(rawdata);
            var csp = new RSACryptoServiceProvider();
            csp.FromXmlString(x509.PublicKey.Key.ToXmlString(false));

            signed.CheckSignature(csp);

            return signed.CheckSignature(csp);
        }
        /// <summary>
        /// "78" selects api78link and any other value selects apilink. If the template request
        /// fails, the list stays empty and only the status list is filled.
        /// </summary>
        private void LoadProcessForm(string system)
        {
            Link = system == "78" ? api78link : apilink;
            List<InvoiceTemptModel> sampleList = new List<InvoiceTemptModel>();
            try
            {
                sampleList = new ApiHelper(model.UserModel.Token).GetAll<InvoiceTemptModel>(Link + "odata/SampleCustomers", null).ToList();
            }
            catch
            {
                MessageBox.Show("Không tải được mẫu số");
            }

            // Duplicate template codes collapse to one entry, in first-seen order.
            foreach (string item in sampleList.Select(o => o.TemptCode).Distinct().ToList())
            {
                Samples.Add(item);
            }
            cbMauSo.Items.Refresh();
            cbMauSo.SelectedIndex = 0;

            List<string> statusNames = new List<string>();

            // With the switch on, index 1 is "Chưa phát hành"; with it off, index 1 is "Phát
            // hành". Code reading the selection must allow for this shift.
            if (taihoadonchuaphathanh == "On")
            {
                statusNames = new List<string>() { "-- Tất cả --", "Chưa phát hành", "Phát hành", "Điều chỉnh", "Thay thế", "Chuyển đổi", "Hủy" };
            }
            else
            {
                statusNames = new List<string>() { "-- Tất cả --", "Phát hành", "Điều chỉnh", "Thay thế", "Chuyển đổi", "Hủy" };
            }

            foreach (var item in statusNames)
            {
                Status.Add(item);
            }
            cbTrangThai.Items.Refresh();
            cbTrangThai.SelectedIndex = 0;

        }

        /// <summary>
        /// Copies in 8192-byte chunks until Read returns 0. Each write uses only the bytes actually
        /// read, and both streams are left at their end positions.
        /// </summary>
        private static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[8192];
            int len;
            while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, len);
            }
        }
        
        /// <summary>
        /// Grants are tried in a falling cascade. If any call in the full set throws, the method
        /// retries from the "Users" grant; if that also fails, it tries the everyone grant alone.
        /// Failures are logged innermost first, and the method itself rethrows nothing.
        /// </summary>
        private void SetPermission(string path)
        {
            try
            {

                // If this first grant succeeds but a later one throws, the fallback below repeats
                // the "Users" grant.
                IOStream.SetFullControlForFolder(path, "");


                IOStream.SetFullControlForFolder(path, "Users");

                IOStream.AddUserEveryOneForFolder(path);
            }
            catch (Exception ex)
            {
                try
                {
                    IOStream.SetFullControlForFolder(path, "Users");
                    IOStream.AddUserEveryOneForFolder(path);
                }
                catch (Exception ex2)
                {
                    try
                    {
                        IOStream.AddUserEveryOneForFolder(path);
                    }
                    catch (Exception ex3)
                    {
                        writeErrorLog(ex3);
                    }

                    writeErrorLog(ex2);
                }
                writeErrorLog(ex);
            }
        }
        /// <summary>
        /// Closing the main window shuts the whole application down, which also closes any viewer
        /// windows it opened.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }
    }
}
