using System;
using System.Configuration;
using System.Globalization;
using System.Text;

namespace Einvoince.Domain
{
    /// <summary>
    /// Settings and value converters shared by the service library and the viewer. The converters
    /// never throw: a value that cannot be read gives the type's default. ToStringNull, ToInt,
    /// ToDouble and ToBoolean are also called as extension methods (value.ToInt()).
    /// </summary>
    public static partial class CGlobal
    {
        /// <summary>Connection string named EinvoinceEntities (an EF entity connection string).</summary>
        public static string ConnectionString
        {
            get { return ReadConnectionString("EinvoinceEntities"); }
        }

        /// <summary>Connection string of the reporting database; empty when none is configured.</summary>
        public static string ReportConnectionString
        {
            get { return ReadConnectionString("ReportConnectionString"); }
        }

        private static string ReadConnectionString(string name)
        {
            var setting = ConfigurationManager.ConnectionStrings[name];
            return setting == null ? "" : setting.ConnectionString;
        }

        public enum CustomeDocumentType
        {
            Monthly = 1,
            Yearly = 2
        }

        /// <summary>Status of an adjustment or replacement link; a removed link is set to 3.</summary>
        public enum StatusProcessedInvoices
        {
            Deleted = 3
        }

        /// <summary>Status of an issuance notice: 2 in use, 4 cancelled.</summary>
        public enum statusPersonIncomeTaxNoticeIssued
        {
            Issued = 2,
            Deleted = 4
        }

        public static string ToStringEmpty(object value)
        {
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }

        public static string ToStringNull(this object value)
        {
            var text = ToStringEmpty(value);
            return text == "" ? null : text;
        }

        public static int ToInt(this object value)
        {
            int result;
            return int.TryParse(ToStringEmpty(value), NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : (int)ToDecimal(value);
        }

        public static long ToLong(object value)
        {
            long result;
            return long.TryParse(ToStringEmpty(value), NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : (long)ToDecimal(value);
        }

        public static decimal ToDecimal(object value)
        {
            decimal result;
            return decimal.TryParse(ToStringEmpty(value), NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static double ToDouble(this object value)
        {
            double result;
            return double.TryParse(ToStringEmpty(value), NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>True for "true" (any case) and for a non-zero number.</summary>
        public static bool ToBoolean(this object value)
        {
            bool result;
            var text = ToStringEmpty(value).Trim();
            return bool.TryParse(text, out result) ? result : ToDecimal(text) != 0;
        }

        public static DateTime ToDateTime(object value)
        {
            if (value is DateTime)
                return (DateTime)value;
            DateTime result;
            var text = ToStringEmpty(value).Trim();
            if (DateTime.TryParseExact(text, new[] { "dd/MM/yyyy", "dd/MM/yyyy HH:mm:ss", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                return result;
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
        }

        /// <summary>Date as dd/MM/yyyy; empty for no value.</summary>
        public static string ToDD_MM_YYYY(object value)
        {
            return ToStringEmpty(value) == "" ? "" : ToDateTime(value).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>Number with thousands separators and up to two decimals.</summary>
        public static string ToComa(object value)
        {
            return ToDecimal(value).ToString("#,##0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>Number with thousands separators and the given count of decimals.</summary>
        public static string ToComa0(decimal value, int decimals)
        {
            return value.ToString("N" + decimals, CultureInfo.InvariantCulture);
        }

        public static string Base64Decode(string value)
        {
            return string.IsNullOrEmpty(value) ? "" : Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }
    }
}
