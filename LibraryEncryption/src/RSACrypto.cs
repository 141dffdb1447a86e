/*
 * Wraps one RSA provider that uses the machine key store. InitCrypto must run first: the
 * constructor leaves the provider null, and InitCrypto creates it and loads the key from an XML
 * file, while every other method calls through it. Encrypt takes UTF-8 text, and both directions
 * use PKCS#1 v1.5 padding because OAEP is turned off.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Library.Utils;

namespace Library.Encryption
{
    public class RSACrypto
    {
        private RSACryptoServiceProvider _sp;

        public RSACrypto()
        {
            _sp = null;
        }

        public void InitCrypto(string keyFileName)
        {
            var cp = new CspParameters();
            cp.Flags = CspProviderFlags.UseMachineKeyStore;

            _sp = new RSACryptoServiceProvider(cp);

            var sr = new StreamReader(keyFileName);
            var xml = sr.ReadToEnd();
            _sp.FromXmlString(xml);
        }

        public byte[] Encrypt(string txt)
        {
            var encoding = new UTF8Encoding();
            var length = encoding.GetByteCount(txt);
            var bplain = encoding.GetBytes(txt);
            return _sp.Encrypt(bplain, false);
        }

        public byte[] Decrypt(byte[] txt)
        {
            return _sp.Decrypt(txt, false);
        }

        public RSAParameters ExportParameters(bool includePrivateParameters)
        {
            return _sp.ExportParameters(includePrivateParameters);
        }
    }
}
