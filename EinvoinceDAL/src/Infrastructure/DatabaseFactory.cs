using System.Data.Entity;
using System.Data.SqlClient;
using Einvoince.DAL;

namespace Einvoince.DAL.Infrastructure
{
    public class DatabaseFactory : Disposable, IDatabaseFactory
    {
        private readonly string _connectionString;

        private DbContext _dataContext;
        /// <summary>
        /// Disposing the factory disposes the cached context, so any repository still holding it
        /// will fail after that.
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
        }

        /// <summary>
        /// Tạo một DBContext mặc định
        /// </summary>
        /// <returns>DBContext</returns>
        public DbContext Get()
        {
            // The context is built once and reused for the whole life of the factory.
            if (_dataContext == null)
            {
                // Từ đây mọi lần gọi Get đều dùng lại cùng một DbContext.
                _dataContext = new DbContext(_connectionString);// Tạo một DBContext mặc định
            }
            // Đặt mức cô lập giao dịch READ UNCOMMITTED cho dataContext
            _dataContext.Database.ExecuteSqlCommand("SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;");
            return _dataContext; // Và trả về cho người sử dụng
        }
    }
}
