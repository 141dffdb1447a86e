using System;
using System.Security.Cryptography;
using System.Text;

namespace Library
{
    /// <summary>
    /// Random parts of the lookup codes (invoice code, document code): the caller puts a database
    /// sequence number between RandomCodeByDate() and RandomCode(2).
    /// </summary>
    public static class GenerateRandomCode
    {
        private const string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        /// <summary>Today's date as yyMMdd followed by two random characters, e.g. "261214K7".</summary>
        public static string RandomCodeByDate()
        {
            return DateTime.Now.ToString("yyMMdd") + RandomCode(2);
        }

        /// <summary>length random upper-case letters and digits.</summary>
        public static string RandomCode(int length)
        {
            var bytes = new byte[Math.Max(length, 0)];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            var code = new StringBuilder(bytes.Length);
            foreach (var b in bytes)
            {
                code.Append(Characters[b % Characters.Length]);
            }
            return code.ToString();
        }
    }
}
