// A stand-in for AutoUpdaterDotNET.UpdateInfoEventArgs (AutoUpdater.NET), a library not served
// here: what one check of the update file found.
using System;

namespace AutoUpdaterDotNET
{
    public class UpdateInfoEventArgs : EventArgs
    {
        /// <summary>True when the update file names a version newer than the installed one.</summary>
        public bool IsUpdateAvailable { get; set; }

        /// <summary>The version the update file offers, as written there.</summary>
        public string CurrentVersion { get; set; }

        public Version InstalledVersion { get; set; }

        /// <summary>Address of the file to download, from the update file's url element.</summary>
        public string DownloadURL { get; set; }

        /// <summary>Set when the update file could not be read; IsUpdateAvailable is then false.</summary>
        public Exception Error { get; set; }
    }
}
