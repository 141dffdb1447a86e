/*
 * Turns DataTable rows into typed objects: ToList matches columns to properties once, then fills a
 * new T for each row, sending each non-null cell through ChangeType to fit the property's type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;

namespace Library.Extensions
{
    public static class DataTableExtensions
    {
        /// <summary>
        /// One T per row: each column goes to the writable public property of the same name
        /// (case-insensitive), converted to the property's type; DBNull and columns without a
        /// property are skipped.
        /// </summary>
        public static List<T> ToList<T>(this DataTable table) where T : new()
        {
            var result = new List<T>();
            if (table == null)
            {
                return result;
            }
            // The column-to-property pairs are resolved once before the row loop, so the
            // reflection lookups are not repeated for every row.
            var properties = new List<KeyValuePair<DataColumn, PropertyInfo>>();
            foreach (DataColumn column in table.Columns)
            {
                var property = typeof(T).GetProperty(column.ColumnName,
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null && property.CanWrite)
                {
                    properties.Add(new KeyValuePair<DataColumn, PropertyInfo>(column, property));
                }
            }
            foreach (DataRow row in table.Rows)
            {
                var item = new T();
                foreach (var pair in properties)
                {
                    var value = row[pair.Key];
                    if (value == null || value == DBNull.Value)
                    {
                        continue;
                    }
                    // A value that cannot be converted makes ChangeType throw, which stops the
                    // whole conversion.
                    pair.Value.SetValue(item, ChangeType(value, pair.Value.PropertyType));
                }
                result.Add(item);
            }
            return result;
        }

        private static object ChangeType(object value, Type type)
        {
            // A Nullable property converts to its underlying type; for example an int? property
            // with a long cell value 5 becomes int 5, which is then stored in the nullable.
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            if (target.IsEnum)
            {
                // Enums convert through their underlying numeric type first, so a decimal cell 2
                // for an int-based enum becomes the member with value 2.
                return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target), CultureInfo.InvariantCulture));
            }
            if (target == typeof(Guid))
            {
                return new Guid(value.ToString());
            }
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
