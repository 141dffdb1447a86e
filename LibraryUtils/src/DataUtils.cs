/*
 * Converts loosely typed values, which may be null or DBNull, into typed values with fixed
 * defaults, and formats numbers as digit-grouped strings. Each public formatter fixes a style or a
 * culture and hands off to a private overload, which picks a custom format string by style.
 */
using System;
using System.Globalization;

namespace Library.Utils
{
	public static class DataUtils
    {
        #region New Format

        public static DateTime GetDateTime(Object obj)
        {
            if (obj == null || Convert.IsDBNull(obj))
                return DateTime.MinValue;
            else
                return Convert.ToDateTime(obj);
        }

        /// <summary>
        /// Null or DBNull gives an empty string, so after trimming a missing value looks the same
        /// as a blank one.
        /// </summary>
        public static string GetString(Object obj)
        {
            if (obj == null || Convert.IsDBNull(obj))
                return string.Empty;
            else
                return Convert.ToString(obj).Trim();
        }

        public static char GetChar(Object obj)
        {
            if (obj == null || Convert.IsDBNull(obj))
                return ' ';
            else
                return Convert.ToChar(obj);
        }

        /// <summary>
        /// Convert.ToInt32 throws on values outside the Int32 range and on strings it cannot parse.
        /// </summary>
        public static int GetInt32(Object obj)
        {
            if (obj == null || Convert.IsDBNull(obj))
                return 0;
            else
                return Convert.ToInt32(obj);
        }

        public static long GetInt64(Object obj)
        {
            if (obj == null || Convert.IsDBNull(obj))
                return 0;
            else
                return Convert.ToInt64(obj);
        }

        public static bool GetBoolean(Object obj)
        {
            if (obj == null || Convert.IsDBNull(obj))
                return false;
            else
                return Convert.ToBoolean(obj);
        }
        public static decimal GetDecimal(object value)
        {
            if (Convert.IsDBNull(value) || value == null)
                return 0;
            return Convert.ToDecimal(value);
        }
        /// <summary>
        /// Each style picks one custom format string in FormatValue and FormatVolume.
        /// </summary>
        public enum NumberStyle
        {
            Normal,
            ZeroDecimal,
            EmptyForZero
        }
        public static string FormatValue(object value)
        {
            return FormatValue(value, NumberStyle.Normal, CultureInfo.CurrentCulture);
        }
        /// <summary>
        /// This defaults to EmptyForZero, whereas the public FormatValue defaults to Normal.
        /// </summary>
        public static string FormatVolume(object volume)
        {
            return FormatVolume(volume, NumberStyle.EmptyForZero, CultureInfo.CurrentCulture);
        }
        public static string InvariantFormatValue(object value, NumberStyle style)
        {
            return FormatValue(value, style, CultureInfo.InvariantCulture);
        }
        public static string InvariantFormatVolume(object volume, NumberStyle style)
        {
            return FormatVolume(volume, style, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Group and decimal separators come from cultureInfo, so invariant output always uses ","
        /// and ".".
        /// </summary>
        private static string FormatValue(object value, NumberStyle style, CultureInfo cultureInfo)
        {
            if (Convert.IsDBNull(value) || value == null)
                return string.Empty;

            string returnValue = string.Empty;
            switch (style)
            {
                case NumberStyle.EmptyForZero:
                    // This pattern has no required digits, so 0 becomes an empty string and 0.5
                    // becomes ".5", while 1234.56 becomes "1,234.6".
                    returnValue = Convert.ToDecimal(value).ToString("###,###.#", cultureInfo);
                    break;
                case NumberStyle.ZeroDecimal:
                    // There are always two decimals here, so 0 gives "0.00" and 1234.5 gives
                    // "1,234.50".
                    returnValue = Convert.ToDecimal(value).ToString("###,##0.00", cultureInfo);
                    break;
                default:
                    // The one required integer digit makes 0 give "0", and 12 gives "12" with no
                    // trailing separator.
                    returnValue = Convert.ToDecimal(value).ToString("###,##0.#", cultureInfo);
                    break;
            }
            return returnValue;
        }

        private static string FormatVolume(object volume, NumberStyle style, CultureInfo cultureInfo)
        {
            if (Convert.IsDBNull(volume) || volume == null)
                return string.Empty;

            string returnValue = string.Empty;
            switch (style)
            {
                case NumberStyle.EmptyForZero:
                    // Convert.ToInt64 rounds fractions to the nearest even number, so 2.5 becomes
                    // 2. Zero then formats as an empty string.
                    returnValue = Convert.ToInt64(volume).ToString("###,###", cultureInfo);
                    break;
                case NumberStyle.Normal:
                case NumberStyle.ZeroDecimal:
                default:
                    // Normal and ZeroDecimal share this branch, so 0 shows as "0" and 1234567 as
                    // "1,234,567".
                    returnValue = Convert.ToInt64(volume).ToString("###,##0", cultureInfo);
                    break;
            }
            return returnValue;
        }


        #endregion
  

	}

	/// <summary>
	/// Member values are set explicitly, so reordering members keeps their numbers, and iNotKnown
	/// is -1.
	/// </summary>
	public enum FontIndex
	{
		iCP1258 = 4,
		iNCR = 0,
		iNOSIGN = 7,
		iNotKnown = -1,
		iTCV = 2,
		iUNI = 6,
		iUTF = 1,
		iUTH = 5,
		iVIQ = 8,
		iVNI = 3
	}
}
