// A stand-in for AutoUpdaterDotNET.AutoUpdater (AutoUpdater.NET), a library not served here. A
// small working replacement with only the members BradaVio uses: Start reads the update file at
// the given address (AutoUpdater.NET's format: <item><version>1.2.3.4</version><url>...</url></item>),
// compares its version with the running program's and reports the result through
// CheckForUpdateEvent; DownloadUpdate downloads the offered file and starts it. It has no dialogs
// of its own, so the show/skip/remind settings are only kept.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace AutoUpdaterDotNET
{
    public delegate void CheckForUpdateEventHandler(UpdateInfoEventArgs args);

    public static class AutoUpdater
    {
        private static int running;

        /// <summary>Raised once per check, with what the check found.</summary>
        public static event CheckForUpdateEventHandler CheckForUpdateEvent;

        /// <summary>Folder the update is downloaded to; the temp folder when empty.</summary>
        public static string DownloadPath;

        /// <summary>Working folder of the started update; the download folder when empty.</summary>
        public static string InstallationPath;

        public static bool ShowSkipButton = true;

        public static bool ShowRemindLaterButton = true;

        public static bool Mandatory;

        /// <summary>Starts the downloaded update with administrator rights (Windows "runas").</summary>
        public static bool RunUpdateAsAdmin = true;

        /// <summary>
        /// Checks in the background. A call made while a check (and its event handlers) is still
        /// running is ignored.
        /// </summary>
        public static void Start(string appCast)
        {
            if (Interlocked.CompareExchange(ref running, 1, 0) != 0)
                return;
            Version installed = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
            SynchronizationContext context = SynchronizationContext.Current;
            Task.Run(() =>
            {
                try
                {
                    UpdateInfoEventArgs args = Check(appCast, installed);
                    CheckForUpdateEventHandler handler = CheckForUpdateEvent;
                    if (handler != null)
                    {
                        if (context != null)
                            context.Send(_ => handler(args), null);
                        else
                            handler(args);
                    }
                }
                finally
                {
                    Interlocked.Exchange(ref running, 0);
                }
            });
        }

        private static UpdateInfoEventArgs Check(string appCast, Version installed)
        {
            UpdateInfoEventArgs args = new UpdateInfoEventArgs { InstalledVersion = installed };
            try
            {
                XmlDocument document = new XmlDocument();
                using (WebClient client = new WebClient())
                {
                    document.LoadXml(client.DownloadString(appCast));
                }
                args.CurrentVersion = document.SelectSingleNode("//item/version").InnerText.Trim();
                XmlNode url = document.SelectSingleNode("//item/url");
                if (url != null)
                    args.DownloadURL = new Uri(new Uri(appCast), url.InnerText.Trim()).AbsoluteUri;
                args.IsUpdateAvailable = new Version(args.CurrentVersion) > installed;
            }
            catch (Exception ex)
            {
                args.Error = ex;
                args.IsUpdateAvailable = false;
            }
            return args;
        }

        /// <summary>
        /// Downloads the offered file into DownloadPath and starts it (an installer, or whatever the
        /// system opens the file with). True when it was started, so the caller can exit.
        /// </summary>
        public static bool DownloadUpdate(UpdateInfoEventArgs args)
        {
            string folder = string.IsNullOrEmpty(DownloadPath) ? Path.GetTempPath() : Path.GetFullPath(DownloadPath);
            Directory.CreateDirectory(folder);
            string name = Path.GetFileName(new Uri(args.DownloadURL).LocalPath);
            string file = Path.Combine(folder, string.IsNullOrEmpty(name) ? "update" : name);
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(args.DownloadURL, file);
            }
            ProcessStartInfo start = new ProcessStartInfo(file)
            {
                UseShellExecute = true,
                WorkingDirectory = string.IsNullOrEmpty(InstallationPath) ? folder : InstallationPath
            };
            if (RunUpdateAsAdmin)
                start.Verb = "runas";
            Process.Start(start);
            return true;
        }
    }
}
