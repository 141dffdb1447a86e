using System;
using System.Text;

namespace Library
{
    public static class Ultility
    {
        /// <summary>
        /// Text for a log line or a message: the type and message of the exception and of each
        /// inner exception, each followed by its stack trace when it has one.
        /// </summary>
        public static string TraceInformation(Exception ex)
        {
            if (ex == null)
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                sb.AppendLine(e.GetType().FullName + ": " + e.Message);
                if (!string.IsNullOrEmpty(e.StackTrace))
                    sb.AppendLine(e.StackTrace);
            }
            return sb.ToString();
        }
    }
}
