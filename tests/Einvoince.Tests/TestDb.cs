using System;
using System.Data.SQLite;
using System.IO;

namespace Einvoince.Tests
{
    /// <summary>
    /// A fresh SQLite database file made from EinvoinceModel.edmx.sql, reached through the
    /// entity connection string that EinvoinceEntities and every BLL take. The metadata names the
    /// assembly (res://Einvoince.DAL/) rather than res://*/: the wildcard makes EF ask System.Web,
    /// which the test host has loaded, whether it is hosted, and under Mono that swaps the
    /// configuration system, emptying ConfigurationManager.AppSettings for the other tests.
    /// </summary>
    internal static class TestDb
    {
        private static readonly object configuredLock = new object();
        private static bool configuredMade;

        /// <summary>
        /// The configured database (App.config "EinvoinceEntities", |DataDirectory|
        /// einvoince-configured.db, normally the bin folder) that BLLs built without a connection
        /// string use: made afresh on the first call of a run and shared by all tests after it, so
        /// tests keep to their own customer ids.
        /// </summary>
        public static string Configured()
        {
            lock (configuredLock)
            {
                if (!configuredMade)
                {
                    string file = Path.Combine(ConfiguredFolder(), "einvoince-configured.db");
                    File.Delete(file);
                    Make(file);
                    configuredMade = true;
                }
            }
            return Einvoince.Domain.CGlobal.ConnectionString;
        }

        /// <summary>
        /// Test runs started at the same time from this bin folder would remake each other's
        /// configured database: the first to call Configured() holds a lock file (with its process
        /// id) until it exits and uses the bin folder; a run that finds the lock held by a live
        /// process makes its configured database in a folder of its own instead (|DataDirectory|).
        /// A lock left by a process that is gone is taken over.
        /// </summary>
        private static string ConfiguredFolder()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string lockFile = Path.Combine(bin, "einvoince-configured.lock");
            int me = System.Diagnostics.Process.GetCurrentProcess().Id;
            for (int attempt = 0; attempt < 20; attempt++, System.Threading.Thread.Sleep(100))
            {
                try
                {
                    using (var stream = new FileStream(lockFile, FileMode.CreateNew, FileAccess.Write))
                    using (var writer = new StreamWriter(stream))
                        writer.Write(me);
                    AppDomain.CurrentDomain.ProcessExit += (s, e) => File.Delete(lockFile);
                    return bin;
                }
                catch (IOException)
                {
                    int owner;
                    int.TryParse(File.Exists(lockFile) ? File.ReadAllText(lockFile) : "", out owner);
                    if (owner <= 0)
                        continue;
                    try
                    {
                        System.Diagnostics.Process.GetProcessById(owner);
                        break;
                    }
                    catch (ArgumentException)
                    {
                        File.Delete(lockFile);
                    }
                }
            }
            string own = Path.Combine(Path.GetTempPath(), "einvoince-run-" + me);
            Directory.CreateDirectory(own);
            AppDomain.CurrentDomain.SetData("DataDirectory", own + Path.DirectorySeparatorChar);
            return own;
        }

        public static string Create()
        {
            string file = Path.Combine(Path.GetTempPath(), "einvoince-" + Guid.NewGuid().ToString("N") + ".db");
            Make(file);
            return "metadata=res://Einvoince.DAL/EinvoinceModel.csdl|res://Einvoince.DAL/EinvoinceModel.ssdl|res://Einvoince.DAL/EinvoinceModel.msl;"
                + "provider=System.Data.SQLite.EF6;provider connection string=\"data source=" + file + "\"";
        }

        private static void Make(string file)
        {
            string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EinvoinceModel.edmx.sql"));
            using (var connection = new SQLiteConnection("data source=" + file))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = schema;
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
