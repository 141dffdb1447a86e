// A stand-in for SQL Server on SQLite: three things the code relies on that SQL Server (and its
// ADO.NET provider) does and SQLite with its EF6 provider does not.
// (1) DbFunctions.TruncateTime reaches SQLite as a call of a function "TruncateTime", which SQLite
//     lacks: it is registered here.
// (2) x.ToString() on a number becomes a CAST to nvarchar on SQL Server, but the SQLite provider
//     drops the cast, so a number comes back where EF expects text: the cast is turned into a
//     text concatenation (x || '').
// (3) Database.SqlQuery<T> fills a class from the columns the query has and leaves its other
//     properties alone: EF finds a missing column by the IndexOutOfRangeException of
//     GetOrdinal, which SqlDataReader throws but SQLiteDataReader does not (it returns -1):
//     readers are wrapped so that GetOrdinal throws for a missing column.
// Register it in the host's App.config under entityFramework/interceptors (see README.md).
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Common.CommandTrees.ExpressionBuilder;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure.Interception;
using System.Data.SQLite;

namespace SqlServerStandIn
{
    public class ProviderInterceptor : IDbCommandTreeInterceptor, IDbCommandInterceptor
    {
        static ProviderInterceptor()
        {
            SQLiteFunction.RegisterFunction(typeof(TruncateTimeFunction));
        }

        public void TreeCreated(DbCommandTreeInterceptionContext interceptionContext)
        {
            var tree = interceptionContext.Result as DbQueryCommandTree;
            if (tree == null || tree.DataSpace != DataSpace.SSpace || !IsSQLite(tree))
                return;
            var query = tree.Query.Accept(new StringCastVisitor());
            if (!ReferenceEquals(query, tree.Query))
                interceptionContext.Result = new DbQueryCommandTree(tree.MetadataWorkspace, tree.DataSpace,
                    query, false, tree.UseDatabaseNullSemantics);
        }

        public void ReaderExecuted(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
            if (interceptionContext.Result is SQLiteDataReader)
                interceptionContext.Result = new OrdinalReader(interceptionContext.Result);
        }

        public void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext) { }
        public void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> interceptionContext) { }
        public void NonQueryExecuted(DbCommand command, DbCommandInterceptionContext<int> interceptionContext) { }
        public void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> interceptionContext) { }
        public void ScalarExecuted(DbCommand command, DbCommandInterceptionContext<object> interceptionContext) { }

        private static bool IsSQLite(DbCommandTree tree)
        {
            ItemCollection items;
            var store = tree.MetadataWorkspace.TryGetItemCollection(DataSpace.SSpace, out items) ? items as StoreItemCollection : null;
            return store != null && store.ProviderInvariantName.StartsWith("System.Data.SQLite", StringComparison.Ordinal);
        }

        private static bool IsString(TypeUsage type)
        {
            var primitive = type.EdmType as PrimitiveType;
            return primitive != null && primitive.PrimitiveTypeKind == PrimitiveTypeKind.String;
        }

        private class StringCastVisitor : DefaultExpressionVisitor
        {
            public override DbExpression Visit(DbCastExpression expression)
            {
                var visited = base.Visit(expression);
                if (IsString(expression.ResultType) && !IsString(expression.Argument.ResultType))
                    return visited.Concat(DbExpression.FromString(""));
                return visited;
            }
        }

        /// <summary>The date part of a date stored as text ("yyyy-MM-dd HH:mm:ss..."), at midnight.</summary>
        [SQLiteFunction(Name = "TruncateTime", Arguments = 1, FuncType = FunctionType.Scalar)]
        public class TruncateTimeFunction : SQLiteFunction
        {
            public override object Invoke(object[] args)
            {
                var text = args[0] as string;
                if (text == null || text.Length < 10)
                    return args[0];
                return text.Substring(0, 10) + " 00:00:00";
            }
        }

        /// <summary>The SQLite reader, with GetOrdinal throwing for a missing column.</summary>
        private class OrdinalReader : DbDataReader
        {
            private readonly DbDataReader inner;
            public OrdinalReader(DbDataReader inner) { this.inner = inner; }

            public override int GetOrdinal(string name)
            {
                int ordinal = inner.GetOrdinal(name);
                if (ordinal < 0)
                    throw new IndexOutOfRangeException(name);
                return ordinal;
            }

            public override object this[int ordinal] { get { return inner[ordinal]; } }
            public override object this[string name] { get { return inner[GetOrdinal(name)]; } }
            public override int Depth { get { return inner.Depth; } }
            public override int FieldCount { get { return inner.FieldCount; } }
            public override bool HasRows { get { return inner.HasRows; } }
            public override bool IsClosed { get { return inner.IsClosed; } }
            public override int RecordsAffected { get { return inner.RecordsAffected; } }
            public override int VisibleFieldCount { get { return inner.VisibleFieldCount; } }
            public override bool GetBoolean(int ordinal) { return inner.GetBoolean(ordinal); }
            public override byte GetByte(int ordinal) { return inner.GetByte(ordinal); }
            public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
            public override char GetChar(int ordinal) { return inner.GetChar(ordinal); }
            public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
            public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
            public override DateTime GetDateTime(int ordinal) { return inner.GetDateTime(ordinal); }
            public override decimal GetDecimal(int ordinal) { return inner.GetDecimal(ordinal); }
            public override double GetDouble(int ordinal) { return inner.GetDouble(ordinal); }
            public override IEnumerator GetEnumerator() { return inner.GetEnumerator(); }
            public override Type GetFieldType(int ordinal) { return inner.GetFieldType(ordinal); }
            public override T GetFieldValue<T>(int ordinal) { return inner.GetFieldValue<T>(ordinal); }
            public override float GetFloat(int ordinal) { return inner.GetFloat(ordinal); }
            public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
            public override short GetInt16(int ordinal) { return inner.GetInt16(ordinal); }
            public override int GetInt32(int ordinal) { return inner.GetInt32(ordinal); }
            public override long GetInt64(int ordinal) { return inner.GetInt64(ordinal); }
            public override string GetName(int ordinal) { return inner.GetName(ordinal); }
            public override DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
            public override string GetString(int ordinal) { return inner.GetString(ordinal); }
            public override object GetValue(int ordinal) { return inner.GetValue(ordinal); }
            public override int GetValues(object[] values) { return inner.GetValues(values); }
            public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
            public override bool NextResult() { return inner.NextResult(); }
            public override bool Read() { return inner.Read(); }
            public override void Close() { inner.Close(); }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    inner.Dispose();
                base.Dispose(disposing);
            }
        }
    }
}
