// A stand-in for SQL Server on SQLite: SQLite has no sequences, so this EF6 command interceptor
// answers the code's "select next value for <Sequence>" from the Sequences table that
// EinvoinceModel.edmx.sql creates (one row per sequence: Name, Value). Register it in the host's
// App.config under entityFramework/interceptors (see README.md beside this file).
using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>
    /// Rewrites a sequence read sent to SQLite into an increment and a read of the sequence's row,
    /// on the same connection and in one command; every other command passes unchanged.
    /// </summary>
    public class SequenceInterceptor : IDbCommandInterceptor
    {
        private static readonly Regex NextValueFor = new Regex(@"^\s*select\s+next\s+value\s+for\s+(\w+)\s*;?\s*$", RegexOptions.IgnoreCase);

        public void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
            if (!(command is SQLiteCommand))
                return;
            Match match = NextValueFor.Match(command.CommandText ?? "");
            if (!match.Success)
                return;
            command.CommandText = "UPDATE Sequences SET Value = Value + 1 WHERE Name = @sequenceName; SELECT Value FROM Sequences WHERE Name = @sequenceName;";
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = "@sequenceName";
            parameter.Value = match.Groups[1].Value;
            command.Parameters.Add(parameter);
        }

        public void ReaderExecuted(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext) { }
        public void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> interceptionContext) { }
        public void NonQueryExecuted(DbCommand command, DbCommandInterceptionContext<int> interceptionContext) { }
        public void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> interceptionContext) { }
        public void ScalarExecuted(DbCommand command, DbCommandInterceptionContext<object> interceptionContext) { }
    }
}
