using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Linq;
using Einvoince.DAL;

namespace Einvoince.DAL.Infrastructure
{
    /// <summary>
    /// The Database Factory, is the class that creates the DataContext. You may notice that this doesn’t inherit from a Repository Base, or it also doesn’t use the Generic form of RepositoryBase the [tt]. This is because is a special type of class that handles creating your DataContext, so there isn’t really any need for it to inherit from the Base Repository Class
    /// </summary>
    /// <typeparam name="T">The DataContext</typeparam>
    public class DatabaseFactory<T> : Disposable, IDatabaseFactory<T> where T : DbContext
    {
        private readonly string _connectionString;
        private T _dataContext;
        private readonly Dictionary<string, Object> _dicDataContext;

        /// <summary>
        /// Only the default context is disposed here; objects created through Get&lt;TSource&gt;
        /// stay in the dictionary.
        /// </summary>
        protected override void DisposeCore()
        {
            if (_dataContext != null)
                _dataContext.Dispose();
            base.DisposeCore();
        }


        public DatabaseFactory(string connectionString)
        {
            _connectionString = connectionString;
            _dicDataContext = new Dictionary<string, object>();
        }
        /// <summary>
        /// Each instance is created once per factory and shared by every caller, so one factory
        /// means one unit of work.
        /// </summary>
        public T Get()
        {
            // kiểm tra đã tạo chưa nếu chưa thì tạo mới
            if (_dataContext == null)
            {
                Type clrType = typeof(T);
                // Builds T by reflection, calling its constructor with one string argument, so T
                // must have such a public constructor.
                _dataContext = (T)clrType.InvokeMember(clrType.Name, System.Reflection.BindingFlags.CreateInstance, null, null, new object[] { _connectionString });
                // The default context is also stored under its connection string, so
                // Get<T>(sameString) returns this same instance.
                this._dicDataContext[_connectionString] = _dataContext;
            }
            return _dataContext;
        }

        /// <summary>
        /// Caches one object per connection string. Calling it twice with the same string returns
        /// the first object, even if TSource is different.
        /// </summary>
        public TSource Get<TSource>(string connectionString) where TSource : class
        {
            if (!this._dicDataContext.ContainsKey(connectionString))
            {
                Type clrType = typeof(TSource);
                // TSource needs a public constructor that takes one string.
                this._dicDataContext.Add(connectionString, clrType.InvokeMember(clrType.Name, System.Reflection.BindingFlags.CreateInstance, null, null, new object[] { connectionString }));
            }
            // The 'as' cast gives null if the cached object is not a TSource.
            return this._dicDataContext[connectionString] as TSource;
        }


        DbContext IDatabaseFactory.Get()
        {// Đây là một method (hàm) Interface quy định kiểu dữ liệu trả về cho Factory là DbContext
         // Ta chỉ cần chuyển dữ liệu từ T qua DbContext. Nó hiểu ngầm.
            return Get();
        }
    }
}
