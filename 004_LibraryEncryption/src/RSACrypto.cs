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

            var filename = keyFileName;
            var sr = new StreamReader(filename);
            var xml = sr.ReadToEnd();
            _sp.FromXmlString(xml);
        }

        public byte[] Encrypt(string txt)
        {
            byte[] ret;
            var ByteConverter = new UTF8Encoding();
            var length = ByteConverter.GetByteCount(txt);
            var bplain = ByteConverter.GetBytes(txt);
            ret = _sp.Encrypt(bplain, false);
            return ret;
        }

        public byte[] Decrypt(byte[] txt)
        {
            var ret = _sp.Decrypt(txt, false);
            return ret;
        }

        public RSAParameters ExportParameters(bool includePrivateParameters)
        {
            return _sp.ExportParameters(includePrivateParameters);
        }
    }
}
