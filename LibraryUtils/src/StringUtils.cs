using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Library.Utils
{
    public static class StringUtils
    {
        /// <summary>
        /// Tags are replaced by a space so neighbouring words do not run together. The pattern is
        /// case-sensitive, so only lowercase tags are removed.
        /// </summary>
        public static string StripHtml(string html)
        {
            Regex regex = new Regex("</?[a-z][a-z0-9]*[^<>]*>");
            string szReturn = regex.Replace(html, " ");
            // Entities are decoded after tags are removed, so "&lt;b&gt;" ends up as the literal
            // text "<b>". Other entities are left as they are.
            szReturn = szReturn.Replace("&lt;", "<");
            szReturn = szReturn.Replace("&gt;", ">");
            szReturn = szReturn.Replace("&nbsp;", " ");
            return szReturn.Trim();
        }
        public static string StripSpecialChars(string sz)
        {
            // Each listed character becomes a space, so the length stays the same.
            StringBuilder sb = new StringBuilder(sz);
            sb.Replace('\'', ' ')
                .Replace('-', ' ')
                .Replace('%', ' ')
                .Replace('?', ' ')
                .Replace(';', ' ')
                .Replace(')', ' ')
                .Replace('(', ' ');
            return sb.ToString();
        }

        public static byte[] HexStringToBytes(string hex)
        {
            int n;
            if (hex.Length == 0)
            {
                // Empty input gives one zero byte, not an empty array.
                return new byte[1];
            }
            else
            {
                if (hex.Length % 2 == 1)
                {
                    // Odd-length input gets a leading zero, so "ABC" gives {0x0A, 0xBC}.
                    hex = "0" + hex;
                }

                byte[] b = new byte[hex.Length / 2];

                for (n = 0; n < hex.Length / 2; n++)
                {
                    // A character that is not a hex digit throws FormatException.
                    b[n] = Byte.Parse(hex.Substring(2 * n, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                }
                return b;
            }
        }

        /// <summary>
        /// Output as hex string
        /// </summary>
        /// <param name="input">input bytes</param>
        /// <returns>output</returns>
        public static string BytesToHexString(byte[] input)
        {
            StringBuilder sb = new StringBuilder(64);
            for (int i = 0; i < input.Length; i++)
            {
                // Two uppercase digits per byte, so {10, 255} gives "0AFF". The capacity of 64
                // only sets the starting size.
                sb.Append(String.Format("{0:X2}", input[i]));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Output as dec string
        /// </summary>
        /// <param name="input">input bytes</param>
        /// <returns>output</returns>
        public static string BytesToDecString(byte[] input)
        {
            StringBuilder sb = new StringBuilder(64);
            for (int i = 0; i < input.Length; i++)
            {
                // For example, {10, 255} gives "010-255", and an empty array gives "".
                sb.Append(String.Format((i == 0) ? "{0:D3}" : "-{0:D3}", input[i]));
            }
            return sb.ToString();
        }

        /// <summary>
        /// As ASCII string
        /// </summary>
        /// <param name="input">input</param>
        /// <returns>output</returns>
        public static string ASCIIBytesToString(byte[] input)
        {
            // Bytes above 127 decode as '?'.
            ASCIIEncoding encoding = new ASCIIEncoding();
            return encoding.GetString(input);
        }

        /// <summary>
        /// UTF 16 string (actually without BOM it equals to UCS-2 encoded string)
        /// </summary>
        /// <param name="input">input</param>
        /// <returns>output</returns>
        public static string UTF16BytesToString(byte[] input)
        {
            // The default UnicodeEncoding reads the bytes as little-endian pairs.
            UnicodeEncoding encoding = new UnicodeEncoding();
            return encoding.GetString(input);
        }

        /// <summary>
        /// UTF8 encoded string
        /// </summary>
        /// <param name="input">input</param>
        /// <returns>output</returns>
        public static string UTF8BytesToString(byte[] input)
        {
            System.Text.UTF8Encoding encoder = new UTF8Encoding();
            // Invalid sequences decode as U+FFFD.
            return encoder.GetString(input);
        }

        /// <summary>
        /// To base 64
        /// </summary>
        /// <param name="input">inputs</param>
        /// <returns>output string</returns>
        public static string ToBase64(byte[] input)
        {
            return Convert.ToBase64String(input);
        }

        /// <summary>
        /// Parse base64 string
        /// </summary>
        /// <param name="base64">input</param>
        /// <returns>parsed bytes</returns>
        public static byte[] FromBase64(string base64)
        {
            // Bad characters or a wrong length throw FormatException.
            return Convert.FromBase64String(base64);
        }

        /// <summary>
        /// Convert a string to another character system
        /// </summary>
        /// <param name="sz">source string</param>
        /// <param name="srcFont">font of source string</param>
        /// <param name="dstFont">font to convert</param>
        /// <returns>converted string</returns>
        public static string ConvertFont(string sz, FontIndex srcFont, FontIndex dstFont)
        {
            ConvertFont cf = new ConvertFont();
            // Strings are immutable, so the result comes back through the local sz and the
            // caller's string stays unchanged.
            cf.Convert(ref sz, srcFont, dstFont);
            return sz;
        }
    }
}
