using System;
using System.Globalization;

namespace Library
{
    /// <summary>
    /// Tolerant conversions used as extension methods (value.ToInt(), text.ToBoolean() ...). They
    /// never throw: null, DBNull and text that cannot be read give the type's default.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>The value as text; null, DBNull and empty text give null.</summary>
        public static string ToStringNull(this object value)
        {
            var text = value == null || value == DBNull.Value ? "" : value.ToString();
            return text == "" ? null : text;
        }

        public static int ToInt(this object value)
        {
            int result;
            var text = value.ToStringNull();
            if (int.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                return result;
            decimal number;
            return decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? (int)number : 0;
        }

        public static double ToDouble(this object value)
        {
            double result;
            return double.TryParse(value.ToStringNull(), NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>True for "true" (any case) and for a non-zero number.</summary>
        public static bool ToBoolean(this object value)
        {
            bool result;
            var text = (value.ToStringNull() ?? "").Trim();
            if (bool.TryParse(text, out result))
                return result;
            decimal number;
            return decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out number) && number != 0;
        }
    }
}
