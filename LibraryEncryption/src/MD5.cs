/*
 * Hashes UTF-8 text with MD5 and returns the 16-byte digest in one of two text forms.
 */
using System.Security.Cryptography;
using System.Text;

namespace Library.Encryption
{
    public class MD5
    {
        public static string Encrypt(string plainText)
        {
            var data = Encoding.UTF8.GetBytes(plainText);
            var md5 = new MD5CryptoServiceProvider();
            var bs = md5.ComputeHash(data);
            var result = new StringBuilder();

            // The result is 32 lowercase hex characters with no separators.
            for (var i = 0; i < bs.Length; i++)
            {
                //x2は16進数
                result.Append(bs[i].ToString("x2"));
            }
            return result.ToString();
        }

        public static string EncryptBitConvert(string plainText)
        {
            var data = Encoding.UTF8.GetBytes(plainText);
            var md5 = new MD5CryptoServiceProvider();
            var bs = md5.ComputeHash(data);
            // This gives uppercase hex pairs joined by hyphens, 47 characters for the 16-byte
            // digest, so it won't match Encrypt's output.
            return System.BitConverter.ToString(bs);
        }
    }
}
