using System;
using System.Data.SQLite;
using System.IO;
using Einvoince.DAL;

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
        /// einvoince-configured.db, the bin folder) that BLLs built without a connection string
        /// use: made afresh on the first call of a run and shared by all tests after it, so tests
        /// keep to their own customer ids.
        /// </summary>
        public static string Configured()
        {
            lock (configuredLock)
            {
                if (!configuredMade)
                {
                    Create(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "einvoince-configured.db"));
                    configuredMade = true;
                }
            }
            return Einvoince.Domain.CGlobal.ConnectionString;
        }

        /// <summary>A new database file in the temp folder.</summary>
        public static string Create()
        {
            return Create(Path.Combine(Path.GetTempPath(), "einvoince-" + Guid.NewGuid().ToString("N") + ".db"));
        }

        /// <summary>The database file made afresh at this path.</summary>
        public static string Create(string file)
        {
            File.Delete(file);
            Make(file);
            return "metadata=res://Einvoince.DAL/EinvoinceModel.csdl|res://Einvoince.DAL/EinvoinceModel.ssdl|res://Einvoince.DAL/EinvoinceModel.msl;"
                + "provider=System.Data.SQLite.EF6;provider connection string=\"data source=" + file + "\"";
        }

        /// <summary>Stores rows that no job writes, straight through the context.</summary>
        public static void Seed(string cs, params object[] rows)
        {
            using (var db = new EinvoinceEntities(cs))
            {
                foreach (var row in rows) db.Set(row.GetType()).Add(row);
                db.SaveChanges();
            }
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
