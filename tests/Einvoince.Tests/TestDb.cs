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
        public static string Create()
        {
            string file = Path.Combine(Path.GetTempPath(), "einvoince-" + Guid.NewGuid().ToString("N") + ".db");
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
            return "metadata=res://Einvoince.DAL/EinvoinceModel.csdl|res://Einvoince.DAL/EinvoinceModel.ssdl|res://Einvoince.DAL/EinvoinceModel.msl;"
                + "provider=System.Data.SQLite.EF6;provider connection string=\"data source=" + file + "\"";
        }
    }
}
