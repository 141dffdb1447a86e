using System.Globalization;

namespace Library.Extensions
{
    public static class DecimalExtensions
    {
        /// <summary>
        /// Formats the value with a .NET numeric format string in the current culture, for example
        /// 1234.5m.Format("#,##0.00") gives "1,234.50" where ',' groups digits.
        /// </summary>
        public static string Format(this decimal value, string format)
        {
            return value.ToString(format, CultureInfo.CurrentCulture);
        }
    }
}
