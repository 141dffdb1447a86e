using System.Security.Cryptography;
using System.Text;

namespace Library
{
    public static class Encrypt
    {
        /// <summary>
        /// MD5 of the UTF-8 bytes of the text, as 32 lowercase hex digits.
        /// </summary>
        public static string EnCodeMD5(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                var result = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    result.Append(b.ToString("x2"));
                }
                return result.ToString();
            }
        }
    }
}
