/*
 * A window that fetches an invoice PDF from a web API, saves it to a local folder and shows it in
 * a DevExpress PDF viewer. The constructor does all the work in order: it picks a request and base
 * URL, gets a stream, writes that stream to a file, then opens the file in the viewer. The
 * certificate passed in is shown by name on a label and kept for the label's click handler.
 * Closing the window clears the viewer's document.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using DevExpress.Xpf.PdfViewer;

namespace BradaVio {

    public partial class ViewXMLOnline : Window {
        #region private object

        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Kept only so lblCer_Click can show the certificate dialog later.
        /// </summary>
        private X509Certificate2 _cert;

        #endregion private object

        #region event handler for window or control

        /// <summary>
        /// With a non-empty code the invoice is looked up by code alone, and invoice is not read.
        /// Otherwise its template code, symbol and number plus taxCode form the query. The API78
        /// base URL is used only when XMLType is 3, the default, and only for the code path.
        /// </summary>
        public ViewXMLOnline(X509Certificate2 cert, Einvoince.Domain.InvoiceModel invoice, string code = "", string taxCode = "", int XMLType = 3) {
            InitializeComponent();
            log4net.Config.XmlConfigurator.Configure();
            lblCer.Text = "Ký điện tử bởi: " + cert.GetNameInfo(X509NameType.SimpleName, false);
            _cert = cert;

            // lấy dữ liệu từ server
            string apiString = System.Configuration.ConfigurationSettings.AppSettings["API"];
            // Both values are joined directly with "api/Invoice/GetPDF" and no separator is added
            // between them.
            string apiString78 = System.Configuration.ConfigurationSettings.AppSettings["API78"];

            // hiển thị file vào viewer
            Stream stream = null;

            // click từ lưới
            if (!string.IsNullOrEmpty(code)) {
                try {
                    /* định dạng hóa đơn loại 3 */
                    if (XMLType == 3) {
                        Library.Web.ApiHelper api = new Library.Web.ApiHelper();
                        var dic = new System.Collections.Generic.Dictionary<string, object> { };
                        dic["Code"] = code;
                        stream = api.GetStream(apiString78 + "api/Invoice/GetPDF", dic);
                    }
                    else {
                        /* định dạng hóa đơn khác */
                        Library.Web.ApiHelper api = new Library.Web.ApiHelper();
                        var dic = new System.Collections.Generic.Dictionary<string, object> { };
                        dic["Code"] = code;
                        stream = api.GetStream(apiString + "api/Invoice/GetPDF", dic);
                    }
                }
                catch (Exception ex) {
                    log.Info(Library.Ultility.TraceInformation(ex));
                    // On a failed fetch, stream stays null, so the save-and-view block below is
                    // skipped and the window opens with an empty viewer.
                    System.Windows.MessageBox.Show("Không tìm thấy hóa đơn với mã tra cứu '" + code + "'");
                }
            }
            else {
                // click button
                try {
                    Library.Web.ApiHelper api = new Library.Web.ApiHelper();
                    var dic = new System.Collections.Generic.Dictionary<string, object> { };
                    dic["Sample"] = invoice.TemptCode;
                    dic["Symbol"] = invoice.Symbol;
                    dic["InvoiceNumber"] = invoice.InvoiceNumber;
                    dic["TaxCode"] = taxCode;
                    stream = api.GetStream(apiString + "api/Invoice/GetPDF", dic);
                }
                catch (Exception ex) {
                    log.Info(Library.Ultility.TraceInformation(ex));
                    System.Windows.MessageBox.Show("Không tìm thấy hóa đơn '" + code + "'");
                }
            }

            // bind file vào viewer
            if (stream != null) {
                try {
                    // ghi file ra bộ nhớ máy
                    string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    // If the Documents folder is missing, the file is saved under the temp folder
                    // instead, e.g. Temp\GarvaZo\SmartEHD.
                    if (!Directory.Exists(folder)) {
                        // Falls back to the user's temporary folder when Documents is missing.
                        folder = Path.GetTempPath(); // set lại folder tạm
                    }

                    string folderSrc = Path.Combine(folder, "GarvaZo", "SmartEHD");
                    if (!Directory.Exists(folderSrc)) {
                        try {
                            // If creation fails, the error is only reported. The Directory.Exists
                            // check below then skips writing and viewing.
                            Directory.CreateDirectory(folderSrc); // must run as admininstrator
                        }
                        catch (Exception ex) {
                            log.Info(Library.Ultility.TraceInformation(ex));
                            System.Windows.MessageBox.Show("Không có quyền ghi file trên thư mục: " + folder);
                        }
                    }

                    if (Directory.Exists(folderSrc)) {
                        // A lookup by code reuses the file named after that code, and File.Create
                        // overwrites it. A button lookup gets a new GUID name on every open.
                        string filePath = folderSrc + "/" + (string.IsNullOrEmpty(code) ? Guid.NewGuid().ToString() : code) + ".pdf";
                        using (Stream file = File.Create(filePath)) {
                            CopyStream(stream, file);
                        }

                        // The viewer is given the saved path, not the network stream.
                        if (File.Exists(filePath)) {
                            // bind file vào viewer
                            pdfViewer.OpenDocument(filePath);
                        }
                    }
                }
                catch (Exception ex) {
                    // Write or open errors are logged and their trace text is shown to the user.
                    log.Info(Library.Ultility.TraceInformation(ex));
                    System.Windows.MessageBox.Show(Library.Ultility.TraceInformation(ex));
                }
            }
        }

        /// <summary>
        /// Copies in 8 KB chunks (8 × 1024 = 8192 bytes) until Read returns 0. Neither stream is
        /// closed here: the caller's using block disposes only the output.
        /// </summary>
        private static void CopyStream(Stream input, Stream output) {
            byte[] buffer = new byte[8 * 1024];
            int len;
            while ((len = input.Read(buffer, 0, buffer.Length)) > 0) {
                output.Write(buffer, 0, len);
            }
        }

        private void lblCer_Click(object sender, RoutedEventArgs e) {
            // Opens the standard Windows certificate dialog for the certificate given to the
            // constructor.
            System.Security.Cryptography.X509Certificates.X509Certificate2UI.DisplayCertificate(_cert);
        }

        private void Window_Closed(object sender, EventArgs e) {
            // Detaches the loaded document from the viewer when the window closes.
            pdfViewer.DocumentSource = null;
        }
        #endregion event handler for window or control

        #region private method

        #endregion private method
    }
}
