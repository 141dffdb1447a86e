using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Expressions;

namespace Einvoince.DAL.Infrastructure
{
    public interface IRepositoryBase<T> where T : class
    {
        void Add(T entity);
        void UpdateAttach(T entity);
        void Update(T entity);
        void Delete(T entity);
        void Delete(Expression<Func<T, bool>> where);
        T GetDetachedById(long id);
        T GetById(long id);
        T GetById(string id);
        /// <summary>
        /// A single long or string argument binds to the overloads above, not to this params form.
        /// Pass several key values here in key order.
        /// </summary>
        T GetById(params object[] keyValues);
        T Get(Expression<Func<T, bool>> where);
        IQueryable<T> GetAll();
        IQueryable<T> GetMany(Expression<Func<T, bool>> where);
        ObjectResult<TSource> ExecuteFunction<TSource>(string functionName, params ObjectParameter[] parameters);
        bool ExecuteFunctionNonReturn(string functionName, params ObjectParameter[] parameters);
        /// <summary>
        /// keyPropertyName defaults to "Id", and updateColumns may be omitted because it is params.
        /// </summary>
        void BulkUpdate(IEnumerable<T> entities, string tableName = "", string keyPropertyName = "Id", params string[] updateColumns);
    }
}
