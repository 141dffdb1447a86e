using System;

namespace Einvoince.Service
{
    /// <summary>
    /// Marks a business method whose changes are stored as one unit. It is a marker only: the
    /// method itself stores its changes with one SaveChanges.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class TransactionAttribute : Attribute
    {
    }
}
