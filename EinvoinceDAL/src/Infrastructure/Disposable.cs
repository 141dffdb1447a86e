using System;

namespace Einvoince.DAL.Infrastructure
{
    /// <summary>
    /// Base of the database factories: Dispose runs DisposeCore once.
    /// </summary>
    public class Disposable : IDisposable
    {
        private bool isDisposed;

        ~Disposable()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, so DisposeCore runs only through Dispose. isDisposed is set
        /// on every path, so a second Dispose call does nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!isDisposed && disposing)
            {
                DisposeCore();
            }
            isDisposed = true;
        }

        protected virtual void DisposeCore()
        {
        }
    }
}
