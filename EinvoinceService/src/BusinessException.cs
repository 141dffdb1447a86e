using System;

namespace Einvoince.Service
{
    /// <summary>
    /// A business rule refused the request; the message is meant for the user.
    /// </summary>
    public class BusinessException : Exception
    {
        public BusinessException(string message) : base(message)
        {
        }

        public BusinessException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
