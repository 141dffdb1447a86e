/*
 * Executes raw SQL through a DbProviderFactory chosen from a provider name that the constructor
 * resolves once. Both public execute paths go through Run, which opens a new connection for each
 * call, optionally wraps the command in a transaction, copies parameters onto the provider's own
 * parameter type, runs a delegate and commits. A DataSet is filled by a data adapter, and a
 * non-query returns the delegate's result from ExecuteNonQuery.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.EntityClient;

namespace Einvoince.Service
{
    /// <summary>
    /// Runs raw SQL on a connection string, through the ADO.NET provider that the string names.
    /// An Entity Framework connection string ("metadata=...;provider=...;provider connection
    /// string=...") gives both the provider and the inner connection string; a plain connection
    /// string runs on the provider of the configured EinvoinceEntities connection.
    /// </summary>
    public class SQLSupport
    {
        private readonly string providerName;
        private readonly string connectionString;

        public SQLSupport(string connectionString)
        {
            // Null is treated as empty text here, so a null string takes the plain branch.
            if ((connectionString ?? "").IndexOf("provider connection string", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                var builder = new EntityConnectionStringBuilder(connectionString);
                this.providerName = builder.Provider;
                this.connectionString = builder.ProviderConnectionString;
            }
            else
            {
                var main = ConfigurationManager.ConnectionStrings["EinvoinceEntities"];
                // The configured connection string is parsed by a nested SQLSupport, so an Entity
                // Framework style EinvoinceEntities entry yields its inner provider; without that
                // entry the provider falls back to System.Data.SqlClient.
                this.providerName = main == null ? "System.Data.SqlClient" : new SQLSupport(main.ConnectionString).providerName;
                this.connectionString = connectionString;
            }
        }

        public DataSet ExecuteDataset(bool inTransaction, string commandText)
        {
            return ExecuteDataset(inTransaction, CommandType.Text, commandText);
        }

        /// <summary>
        /// Parameters of any provider (e.g. SqlParameter) are passed on by name and value.
        /// </summary>
        public DataSet ExecuteDataset(bool inTransaction, CommandType commandType, string commandText, params DbParameter[] parameters)
        {
            var dataSet = new DataSet();
            Run(inTransaction, commandType, commandText, parameters, command =>
            {
                var adapter = Factory.CreateDataAdapter();
                adapter.SelectCommand = command;
                adapter.Fill(dataSet);
                // The returned 0 only satisfies the Func signature; the real result is the filled
                // dataSet.
                return 0;
            });
            return dataSet;
        }

        public int ExecuteNonQuery(bool inTransaction, string commandText)
        {
            return Run(inTransaction, CommandType.Text, commandText, null, command => command.ExecuteNonQuery());
        }

        private DbProviderFactory Factory
        {
            get { return DbProviderFactories.GetFactory(providerName); }
        }

        private int Run(bool inTransaction, CommandType commandType, string commandText, DbParameter[] parameters, Func<DbCommand, int> action)
        {
            using (var connection = Factory.CreateConnection())
            {
                connection.ConnectionString = connectionString;
                connection.Open();
                // When inTransaction is false the transaction is null, which using accepts, and
                // the command runs outside any transaction.
                using (var transaction = inTransaction ? connection.BeginTransaction() : null)
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = commandText;
                    command.CommandType = commandType;
                    command.Transaction = transaction;
                    foreach (var parameter in parameters ?? new DbParameter[0])
                    {
                        var copy = command.CreateParameter();
                        copy.ParameterName = parameter.ParameterName;
                        // Only name and value are copied, so the direction, type and size of the
                        // caller's parameters are not carried over; a null value becomes DBNull.
                        copy.Value = parameter.Value ?? DBNull.Value;
                        command.Parameters.Add(copy);
                    }
                    var result = action(command);
                    // Commit happens only after the action returns; if the action throws, the
                    // transaction is disposed uncommitted, which rolls it back.
                    if (transaction != null)
                        transaction.Commit();
                    return result;
                }
            }
        }
    }
}
