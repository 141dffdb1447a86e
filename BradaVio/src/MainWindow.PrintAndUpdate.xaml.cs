/*
 * Prints the invoices selected in the list by downloading each one's PDF from the web API into a
 * folder, merging the files with PdfSharp and opening the result in a viewer. It also schedules
 * update checks through AutoUpdater.NET, maps invoice line items with AutoMapper and appends
 * errors to a daily log file. The print path runs btnIn_Click, then ProcessInvoice for each
 * invoice on a worker thread, then ShowResult back on the UI thread. The wait indicator is shown
 * at the start and hidden on every exit. On the update path, the CheckUpdate timer calls
 * AutoUpdater.Start, whose result arrives in AutoUpdaterOnCheckForUpdateEvent.
 */
using AutoMapper;
using AutoUpdaterDotNET;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.HDon;
using Library;
using Library.Web;
using log4net;
using log4net.Appender;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace BradaVio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// A log4net logger named after the declaring type, MainWindow.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private void cbKyHieu_LostFocus(object sender, RoutedEventArgs e)
        {
            ComboBox cbKyHieu = sender as ComboBox;
            // Free text that does not match any item is not kept; the selection falls back to the
            // first item instead.
            if (cbKyHieu != null && !cbKyHieu.Items.Contains(cbKyHieu.Text))
            {
                cbKyHieu.SelectedIndex = 0;
            }
        }
        
        public static List<InvoiceDetailModel> Map78DetailsN(List<HHDVu> InObj)
        {
            // Builds a new mapper configuration on every call, so each call pays the setup cost
            // again.
            var cfg = new AutoMapper.MapperConfiguration(c =>
            {
                // A TChat of zero or less maps to Type 1, so 0 becomes 1 and 3 stays 3. Price and
                // TotalMoney go through RevertMoney instead of being copied directly.
                c.CreateMap<HHDVu, InvoiceDetailModel>()
                .ForMember(e => e.Type, act => act.MapFrom(detail => detail.TChat > 0 ? detail.TChat : 1))
                .ForMember(e => e.STT, act => act.MapFrom(detail => detail.STT))
                .ForMember(e => e.ProductName, act => act.MapFrom(detail => detail.THHDVu))
                .ForMember(e => e.Unit, act => act.MapFrom(detail => detail.DVTinh))
                .ForMember(e => e.Price, act => act.MapFrom(detail => RevertMoney(detail.DGia)))
                .ForMember(e => e.Number, act => act.MapFrom(detail => detail.SLuong))
                .ForMember(e => e.TotalMoney, act => act.MapFrom(detail => RevertMoney(detail.ThTien)))
                .ForMember(e => e.Tax_view, act => act.MapFrom(detail => detail.TSuat));
            });

            IMapper mapper = cfg.CreateMapper();
            return mapper.Map<List<HHDVu>, List<InvoiceDetailModel>>(InObj);
        }
        
        protected void CreateNewXml(String path, String xml, String directoryPath)
        {
            // The folder must exist before File.WriteAllText, which does not create directories.
            // Any existing file at path is overwritten.
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
            File.WriteAllText(path, xml, Encoding.UTF8);
        }

        private async void btnIn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var path = this.GetFolder();
                // The selection is copied to a list on the UI thread, because the worker below
                // must not touch lvInvoices.
                var data = this.lvInvoices.SelectedItems.Cast<InvoiceModel>().ToList();
                this.wait.Show();
                // The downloads run off the UI thread so the wait indicator stays responsive. The
                // first failing invoice ends the loop, and its exception surfaces at this await
                // and reaches the catch.
                await Task.Run(() =>
                {
                    foreach (var invoice in data)
                    {
                        this.ProcessInvoice(invoice, path);
                    }
                });
                // Runs after the await on the UI thread, so ShowResult can hide the wait indicator
                // and open windows.
                await this.ShowResult(path);
            }
            catch (Exception ex)
            {
                this.wait.Hide();
                this.writeErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }

        private void ProcessInvoice(InvoiceModel invoice, string path)
        {
            try
            {
                // Invoices without a code are skipped silently, so no PDF is written for them.
                if (!string.IsNullOrEmpty(invoice.IvoiceCode))
                {
                    ApiHelper api = new ApiHelper();
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    dict["Code"] = invoice.IvoiceCode;
                    dict["Sample"] = invoice.TemptCode;
                    dict["Symbol"] = invoice.Symbol;
                    dict["InvoiceNumber"] = invoice.InvoiceNumber;
                    dict["TaxCode"] = this.model.UserModel.Customer.Taxcode;
                    var pdfStream = api.GetStream(this.Link + "api/Invoice/GetPDF", dict);
                    // Each file is named after its invoice number, for example 15.pdf. ShowResult
                    // relies on this naming to sort the pages.
                    using (var fileStream = File.Create(path + "\\" + invoice.InvoiceNumber + ".pdf"))
                    {
                        CopyStream(pdfStream, fileStream);
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps the exception with the same message and keeps the original as the inner
                // exception.
                throw new Exception(ex.Message, ex);
            }
        }

        private async Task ShowResult(string path)
        {
            DirectoryInfo d = new DirectoryInfo(path);
            // Reads every file in the folder, so files left there from earlier runs are merged as
            // well.
            FileInfo[] Files = d.GetFiles();
            if (Files.Length > 0)
            {
                string pathfile = path + "/print.pdf";
                using (var outputDocument = new PdfDocument())
                {
                    // Sorts by the integer before the first dot, so 9.pdf comes before 12.pdf,
                    // unlike a text sort. A name whose prefix is not a number makes
                    // Convert.ToInt32 throw.
                    foreach (FileInfo file in Files.OrderBy(f => Convert.ToInt32(f.Name.Split('.')[0])))
                    {
                        // Import mode is needed so pages can be added to another document.
                        using (var inputDocument = PdfReader.Open(file.FullName, PdfDocumentOpenMode.Import))
                        {
                            for (int i = 0; i < inputDocument.PageCount; i++)
                            {
                                outputDocument.AddPage(inputDocument.Pages[i]);
                            }
                        }
                    }
                    outputDocument.Save(pathfile);
                }
                this.wait.Hide();
                // The viewer opens only if the merged file was actually saved.
                if (File.Exists(pathfile))
                {
                    ViewPdf viewPdf = new ViewPdf(pathfile);
                    viewPdf.Show();
                }
            }
            else
            {
                this.wait.Hide();
                MessageBox.Show("Không tìm thấy nội dung in");
            }
        }

        private bool CheckUpdate()
        {
            bool rs = false;
            FileVersionInfo fileMgr = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // Each call adds the handler again, so calling this more than once makes every check
            // result run the handler more than once.
            AutoUpdater.CheckForUpdateEvent += AutoUpdaterOnCheckForUpdateEvent;
            string version = fileMgr.FileVersion;
            AutoUpdater.DownloadPath = "update";
            bool IsTestEnviroment = CGlobal.ToBoolean(System.Configuration.ConfigurationSettings.AppSettings["IsTestEnviroment"]);

            // In the test setting the timer fires after 1 ms; otherwise it fires every hour (60 ×
            // 60 × 1000 ms). AutoReset defaults to true, so the check repeats.
            System.Timers.Timer t = new System.Timers.Timer { Interval = IsTestEnviroment ? 1 : 60 * 60 * 1000 };
            // Elapsed runs on a thread-pool thread, not the UI thread.
            t.Elapsed += (s, e) =>
            {
                string update = string.Empty;
                if (IsTestEnviroment)
                {
                    update = TestUpdateUrl;
                }
                else
                {
                    update = RealUpdateUrl;
                }
                AutoUpdater.Start(update);
                AutoUpdater.ShowSkipButton = false;
                AutoUpdater.ShowRemindLaterButton = false;
                AutoUpdater.Mandatory = true;
                AutoUpdater.RunUpdateAsAdmin = false;
                DirectoryInfo dirInfo = new DirectoryInfo(System.Environment.CurrentDirectory);
                // InstallationPath is set to the current directory only when that directory is not
                // a drive root.
                if (dirInfo.Parent != null)
                {
                    AutoUpdater.InstallationPath = dirInfo.FullName;
                }
            };
            t.Start();
            return rs;
        }
        private void AutoUpdaterOnCheckForUpdateEvent(UpdateInfoEventArgs args)
        {
            if (args.IsUpdateAvailable)
            {
                // The installed version and the available version are both shown, and the user is
                // asked whether to update.
                if (MessageBox.Show(@"Phần mềm của bạn có phiên bản mới " + args.CurrentVersion +
                    ". \nPhiên bản bạn đang sử dụng hiện tại " + args.InstalledVersion +
                    ". \nBạn có muốn cập nhật phần mềm không?", @"Thông báo", MessageBoxButton.YesNo,
                    MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    try
                    {
                        // After a successful download, processes with the given name are killed
                        // and this process exits so the update can replace the files. If the
                        // download fails, the app keeps running.
                        if (AutoUpdater.DownloadUpdate(args))
                        {
                            CloseApplicationProcesses("SmartEHD");
                            Environment.Exit(Environment.ExitCode);
                        }
                    }
                    catch (Exception exception)
                    {
                        writeErrorLog(exception);
                        MessageBox.Show(exception.Message);
                    }
                }
                else
                {
                    // Declining the update also closes the application, so the update is
                    // effectively mandatory.
                    Environment.Exit(Environment.ExitCode);
                }
            }
        }
        public void CloseApplicationProcesses(string applicationName)
        {
            try
            {
                // Every process with this name is targeted, including this one if the names match.
                Process[] currentProcess = Process.GetProcessesByName(applicationName);
                if (currentProcess.Length > 0)
                {
                    foreach (Process process in currentProcess)
                    {
                        // An exception from Kill stops the loop, leaves any remaining processes
                        // running, and is only logged.
                        process.Kill();
                    }
                }
            }
            catch (Exception e)
            {
                writeErrorLog(e);
            }
        }
        public void writeErrorLog(Exception exception)
        {
            // A null exception writes nothing.
            if (exception != null)
            {
                String errorText = exception.ToString();
                string logPath = "";
                bool isLog = false;
                try
                {
                    if (!isLog)
                    {
                        // One file per day under Logs in the base directory, named
                        // error_ddMMyyyy.log. Entries from the same day are appended to the same
                        // file.
                        logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", string.Format(@"error_{0:ddMMyyyy}.log", DateTime.Now));
                        isLog=true;
                    }
                    string logFolder = Path.GetDirectoryName(logPath);
                    if (!Directory.Exists(logFolder))
                    {
                        Directory.CreateDirectory(logFolder);
                    }
                    // The true argument opens the file in append mode, so earlier entries are
                    // kept.
                    using (StreamWriter writer = new StreamWriter(logPath, true))
                    {
                        writer.WriteLine(string.Format(@"Error occurred at {0}: {1}", DateTime.Now, errorText));
                        writer.WriteLine(@"--------------------------------------------------");
                    }
                }
                catch { }
            }
        }
    }
}
