// A stand-in for SQL Server on SQLite: two things SQL Server does in the SQL that EF6 generates
// and the SQLite EF6 provider does not. (1) DbFunctions.TruncateTime reaches SQLite as a call of a
// function "TruncateTime", which SQLite lacks: it is registered here. (2) x.ToString() on a
// number becomes a CAST to nvarchar on SQL Server, but the SQLite provider drops the cast, so the
// number comes back where EF expects text: the cast is turned into a text concatenation (x || '').
// Register it in the host's App.config under entityFramework/interceptors (see README.md).
using System;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Common.CommandTrees.ExpressionBuilder;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure.Interception;
using System.Data.SQLite;

namespace SqlServerStandIn
{
    public class FunctionInterceptor : IDbCommandTreeInterceptor
    {
        static FunctionInterceptor()
        {
            SQLiteFunction.RegisterFunction(typeof(TruncateTimeFunction));
        }

        public void TreeCreated(DbCommandTreeInterceptionContext interceptionContext)
        {
            var tree = interceptionContext.Result as DbQueryCommandTree;
            if (tree == null || tree.DataSpace != DataSpace.SSpace || !IsSQLite(tree))
                return;
            interceptionContext.Result = new DbQueryCommandTree(tree.MetadataWorkspace, tree.DataSpace,
                tree.Query.Accept(new StringCastVisitor()), true, tree.UseDatabaseNullSemantics);
        }

        private static bool IsSQLite(DbCommandTree tree)
        {
            StoreItemCollection store;
            return tree.MetadataWorkspace.TryGetItemCollection(DataSpace.SSpace, out ItemCollection items)
                && (store = items as StoreItemCollection) != null
                && store.ProviderInvariantName.StartsWith("System.Data.SQLite", StringComparison.Ordinal);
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
    }
}
