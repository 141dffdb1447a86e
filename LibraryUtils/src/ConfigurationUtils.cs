using System;
using System.Collections.Generic;
using System.Configuration;

namespace Library.Utils
{
    /// <summary>
    /// Reads typed values from appSettings. The ReadParam methods return the default when a key is
    /// missing or empty, but a malformed value throws instead of falling back.
    /// </summary>
    public static class ConfigurationUtils
    {
        /// <summary>
        /// Read configuration as double, return default value if not set
        /// </summary>
        /// <param name="key">the key</param>
        /// <param name="defaultValue">the default value</param>
        public static double ReadParamDouble(string key, double defaultValue)
        {
            double retValue = 0.0;
            string value = ConfigurationManager.AppSettings[key];
            if (!string.IsNullOrEmpty(value))
            {
                // InvariantCulture makes "1.5" parse the same on every machine locale.
                retValue = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                retValue = defaultValue;                
            }
            return retValue;
        }

        /// <summary>
        /// Read configuration as int, return default value if not set
        /// </summary>
        /// <param name="key">the key</param>
        /// <param name="defaultValue">the default value</param>
        public static int ReadParamInt32(string key, int defaultValue)
        {
            int retValue = 0;
            string value = ConfigurationManager.AppSettings[key];
            if (!string.IsNullOrEmpty(value))
            {
                // Decimals such as "2.5" throw FormatException, and values outside the int range
                // throw OverflowException.
                retValue = Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                retValue = defaultValue;
            }
            return retValue;
        }


        /// <summary>
        /// Read configuration as string, return default value if null or empty
        /// </summary>
        /// <param name="key">the key</param>
        /// <param name="defaultValue">the default value</param>
        public static string ReadParamString(string key, string defaultValue)
        {
            string retValue = ConfigurationManager.AppSettings[key];
            if (!string.IsNullOrEmpty(retValue))
            {
                return retValue;
            }
            else
                return defaultValue;
        }

        
        /// <summary>
        /// Read configuration as boolean, return default value if not set
        /// </summary>
        /// <param name="key">the key</param>
        /// <param name="defaultValue">the default value</param>
        public static bool ReadParamBoolean(string key, bool defaultValue)
        {
            bool retValue = false;
            string value = ConfigurationManager.AppSettings[key];
            if (!string.IsNullOrEmpty(value))
            {
                // Only "true" or "false" are accepted, in any letter case. Values like "1" or
                // "yes" throw.
                retValue = Convert.ToBoolean(value);
            }
            else
            {
                retValue = defaultValue;
            }
            return retValue;
        }

        /// <summary>
        /// Read  a timespan from configuration file
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>timespan</returns>
        public static TimeSpan ReadTimeSpan(string key)
        {
            // TimeSpan.MinValue marks a missing or empty key, so callers must test for it.
            TimeSpan retValue = TimeSpan.MinValue;
            string value = ConfigurationManager.AppSettings[key];
            if (!string.IsNullOrEmpty(value))
            {
                int i = Convert.ToInt32(value);
                // The value is HHMM. For example, 1430 gives 14:30 and 930 gives 9:30. Minutes
                // over 59 carry into hours: 1275 gives 13:15.
                retValue = new TimeSpan(i / 100, i % 100, 0);                
            }
            return retValue;
        }

        /// <summary>
        /// Read a list of integer split by _
        /// </summary>
        /// <param name="key">which key</param>
        /// <returns>list of integers</returns>
        public static List<int> ReadInt32List(string key)
        {
            List<int> retValue = new List<int>();
            string value = ConfigurationManager.AppSettings[key];
            string[] values;
            // split the values by _
            values = value.Split('_');
            if (values.Length > 0)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Empty segments, as in "1__2" or a trailing "_", make int.Parse throw. For
                    // example, "3_10_25" gives [3, 10, 25].
                    retValue.Add(int.Parse(values[i]));
                }
            }
            return retValue;
        }

        /// <summary>
        /// Read a list of DateTime
        /// </summary>
        /// <param name="key">which key</param>
        /// <returns>list of DateTime</returns>
        public static List<DateTime> ReadDateTimeList(string key)
        {
            List<DateTime> retValue = new List<DateTime>();

            string value = ConfigurationManager.AppSettings[key];
            string[] values;

            // split the values by _
            values = value.Split('_');
            if (values.Length > 0)
            {
                foreach (string s in values)
                {
                    // Skipping empty segments lets a trailing or doubled "_" through.
                    if (!string.IsNullOrEmpty(s))
                    {
                        int i = Convert.ToInt32(s);
                        // Each entry is DDMM in the current year. For example, 2512 gives 25
                        // December and 105 gives 1 May. An impossible date such as 3002 throws.
                        DateTime dt = new DateTime(
                            DateTime.Now.Year,
                            i % 100, // month
                            i / 100, // day 
                            0, 0, 0);
                        retValue.Add(dt);
                    }
                }               
            }
            return retValue;
        }
    }
}
