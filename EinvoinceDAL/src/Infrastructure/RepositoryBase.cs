/*
 * Provides a generic Entity Framework repository for one entity type, with create, update, delete
 * and lookup operations, stored-function calls and a raw SQL bulk update. Each repository lazily
 * gets its context from an injected factory and builds its entity set from it during construction,
 * so every operation works on that one context. Most operations only change the context's change
 * tracker. Function calls go through the underlying ObjectContext. BulkUpdate bypasses tracking
 * and writes straight to the database on its own connection and transaction.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Reflection;
using System.Data.SqlClient;

namespace Einvoince.DAL.Infrastructure
{
    public abstract class RepositoryBase<TDb, T> where T : class where TDb : DbContext
    {
        /// <summary>
        /// Set on first access to DataContext and reused afterwards, so all calls on this
        /// repository share one context.
        /// </summary>
        private TDb _dataContext;
        private readonly IDbSet<T> _dbset;

        protected IDatabaseFactory<TDb> DatabaseFactory
        {
            get;
            private set;
        }

        protected TDb DataContext
        {
            // The first read asks the factory for a context and caches it, and later reads return
            // the cached one.
            get { return _dataContext ?? (_dataContext = DatabaseFactory.Get()); }
        }

        protected RepositoryBase(IDatabaseFactory<TDb> databaseFactory)
        {
            DatabaseFactory = databaseFactory;
            // Runs after the factory is assigned, because reading DataContext here is what first
            // calls the factory.
            _dbset = DataContext.Set<T>();
        }

        ~RepositoryBase() { }

        public virtual void Add(T entity)
        {
            _dbset.Add(entity);
        }

        public virtual void UpdateAttach(T entity)
        {
            _dbset.Attach(entity);
            // Marking the whole entity Modified makes a later save write every mapped column, not
            // only the ones that changed.
            DataContext.Entry(entity).State = EntityState.Modified;
        }
        public virtual void Update(T entity)
        {
            DataContext.Entry(entity).State = EntityState.Modified;
        }

        public virtual void Delete(T entity)
        {
            _dbset.Remove(entity);
        }

        public virtual void Delete(Expression<Func<T, bool>> where)
        {
            // Matching rows are loaded into memory and then each one is marked for removal in the
            // context.
            IEnumerable<T> objects = _dbset.Where(where).AsEnumerable();
            foreach (T obj in objects)
                _dbset.Remove(obj);
        }

        public virtual T GetDetachedById(long id)
        {
            T entity = _dbset.Find(id);
            if (entity != null)
            {
                // Detaching leaves the caller with a copy the context no longer tracks, so later
                // edits to it are not saved unless it is attached again.
                DataContext.Entry(entity).State = EntityState.Detached;
            }
            return entity;
        }

        public virtual T GetById(long id)
        {
            return _dbset.Find(id);
        }

        public T GetById(string id)
        {
            return _dbset.Find(id);
        }

        /// <summary>
        /// Key values must be given in the order of the entity's composite key.
        /// </summary>
        public T GetById(params object[] keyValues)
        {
            return _dbset.Find(keyValues);
        }

        public T Get(Expression<Func<T, bool>> where)
        {
            return _dbset.Where(where).FirstOrDefault<T>();
        }

        public IQueryable<T> GetAll()
        {
            // Returns an unexecuted query, so callers can compose filters that run in the
            // database.
            return _dbset;
        }

        public IQueryable<T> GetMany(Expression<Func<T, bool>> where)
        {
            return _dbset.Where(where);
        }

        public ObjectResult<TSource> ExecuteFunction<TSource>(string functionName, params ObjectParameter[] parameters)
        {
            try
            {
                var objCtx = ((IObjectContextAdapter)this._dataContext).ObjectContext;
                // The function name is qualified with the model's default container name and a dot
                // before it is executed.
                return objCtx.ExecuteFunction<TSource>(objCtx.DefaultContainerName + "." + functionName, parameters);
            }
            catch
            {
                // Any exception is swallowed, so a null result can mean either a failure or no
                // function.
                return null;
            }

        }

        public bool ExecuteFunctionNonReturn(string functionName, params ObjectParameter[] parameters)
        {
            try
            {
                var objCtx = ((IObjectContextAdapter)this._dataContext).ObjectContext;
                objCtx.ExecuteFunction(objCtx.DefaultContainerName + "." + functionName, parameters);
                return true;
            }
            catch
            {
                // Any exception becomes false, so callers learn only that the call failed.
                return false;
            }

        }

        public virtual void BulkUpdate(IEnumerable<T> entities, string tableName = "",
            string keyPropertyName = "Id", params string[] updateColumns)
        {
            // Nothing runs when the table name is empty, there is no key name, no columns are
            // given, or there are no entities.
            if (tableName == "" || string.IsNullOrEmpty(keyPropertyName) || updateColumns == null || updateColumns.Length == 0 || !entities.Any())
                return;

            // A separate connection built from the context's connection string keeps this write
            // outside the context's tracking, so tracked entities keep their old values.
            using (var connection = new SqlConnection(this.DataContext.Database.Connection.ConnectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // Get the key property from the type, so we can extract the key value from the entities
                        var keyProperty = typeof(T).GetProperty(keyPropertyName);
                        if (keyProperty == null)
                            throw new InvalidOperationException(string.Format("Property {0} not found on type {1}.", keyPropertyName, typeof(T).Name));

                        // Check that all the entities have the same values for the properties we are updating, so we can put those as
                        // fixed values in the update statement.
                        var firstEntity = entities.First();
                        foreach (var updateColumn in updateColumns)
                        {
                            var updateValue = firstEntity.GetType().GetProperty(updateColumn).GetValue(firstEntity);
                            // One shared SET clause serves every row, so differing values for any
                            // update column throw.
                            if (entities.Any(e => !Object.Equals(firstEntity.GetType().GetProperty(updateColumn).GetValue(e), updateValue)))
                                throw new InvalidOperationException(string.Format("The values of the {0} column must be the same for all entities.", updateColumn));
                        }

                        // Get the key values to be used in a later IN(...) clause
                        var keyValues = entities.Select(e => keyProperty.GetValue(e)).ToArray();
                        // For three entities with keys 5, 7 and 9 and the column Status, the
                        // statement becomes "UPDATE tbl SET Status = @Status WHERE Id IN (@__key0,
                        // @__key1, @__key2)".
                        var keyParameterNames = keyValues.Select((value, index) => "@__key" + index).ToArray();

                        // Extract the fixed property values to be used in the update statement
                        var setClause = string.Join(", ", updateColumns.Select(column => string.Format("{0} = @{1}", column, column)));

                        // Build the SQL update query
                        using (var command = new SqlCommand(string.Format("UPDATE {0} SET {1} WHERE {2} IN ({3})", tableName, setClause, keyPropertyName, string.Join(", ", keyParameterNames)), connection, transaction))
                        {
                            foreach (var updateColumn in updateColumns)
                            {
                                var updateValue = firstEntity.GetType().GetProperty(updateColumn).GetValue(firstEntity);
                                // Null values are sent as DBNull so the column is set to SQL NULL.
                                command.Parameters.AddWithValue(string.Format("@{0}", updateColumn), updateValue ?? DBNull.Value);
                            }

                            for (int i = 0; i < keyValues.Length; i++)
                                command.Parameters.AddWithValue(keyParameterNames[i], keyValues[i] ?? DBNull.Value);

                            command.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        // Rolling back on any failure leaves no rows partly updated, and the
                        // exception is rethrown to the caller.
                        transaction.Rollback();
                        throw;
                    }
                }
            }
        }
    }
}
