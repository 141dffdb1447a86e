/*
 * Creates a challenge string: a fresh 64-byte salt of random bytes from two fixed ranges is put in
 * front of the caller's key, hashed with SHA-1, and the digest is returned as Base64. The ref
 * parameter hands the salt back so the caller can keep it.
 */
using System;
using System.Security.Cryptography;
using Library.Utils;

namespace Library.Encryption
{
    public static class EncryptUtils
    {
        public static string CreateChallengeString(byte[] uniqueKey, ref byte[] salt)
        {
            salt = new byte[64];

            using (var rng = new RNGCryptoServiceProvider())
            {
                var index = 0;
                // Each pass writes two bytes, so 32 passes fill it; even indexes use the first
                // range and odd ones the second.
                while (index < 64)
                {
                    salt[index++] = NextInRange(rng, 65, 90);
                    salt[index++] = NextInRange(rng, 97, 122);
                }
            }

            return ComputeHashString(salt, uniqueKey);
        }

        private static byte NextInRange(RandomNumberGenerator rng, int min, int max)
        {
            var buffer = new byte[1];
            rng.GetBytes(buffer);
            return (byte) (min + buffer[0] % (max - min));
        }

        private static string ComputeHashString(byte[] salt, byte[] uniqueKey)
        {
            // コピーを取る
            var temp = new byte[salt.Length + uniqueKey.Length];
            Buffer.BlockCopy(salt, 0, temp, 0, salt.Length);
            Buffer.BlockCopy(uniqueKey, 0, temp, salt.Length, uniqueKey.Length);

            // 適当なハッシュ関数
            var sha1 = new SHA1Managed();
            return StringUtils.ToBase64(sha1.ComputeHash(temp));
        }
    }
}
