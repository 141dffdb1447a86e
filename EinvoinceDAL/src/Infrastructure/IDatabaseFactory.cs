using System;
using System.Data.Entity;

namespace Einvoince.DAL.Infrastructure
{
    public interface IDatabaseFactory : IDisposable
    {
        DbContext Get();
    }

    public interface IDatabaseFactory<T> : IDatabaseFactory where T : DbContext
    {
        /// <summary>
        /// Hides the non-generic Get so that callers holding the typed factory get T without a
        /// cast.
        /// </summary>
        new T Get();
        TSource Get<TSource>(string connectionString) where TSource : class;
    }
}
