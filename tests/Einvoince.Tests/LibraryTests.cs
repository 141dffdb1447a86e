/*
 * Exercises the shared utility library with fixed inputs and expected outputs. It covers MD5
 * hashing, RSA round trips through an XML key file, salted challenge strings, typed reads of app
 * settings, DBNull-tolerant conversions and number formatting, string and byte helpers, and
 * conversion of Vietnamese text between Unicode and several legacy encodings. Each test is
 * self-contained. Only the formatting test changes shared state, the thread culture, and it
 * restores that culture before it returns.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Library.Encryption;
using Library.Utils;
using Xunit;
using MD5 = Library.Encryption.MD5;

namespace Einvoince.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void Md5HashesText()
        {
            // Encrypt gives the digest as lowercase hex with no separators, while
            // EncryptBitConvert gives the same bytes as uppercase pairs joined by dashes, the
            // layout of BitConverter.ToString.
            Assert.Equal("5d41402abc4b2a76b9719d911017c592", MD5.Encrypt("hello"));
            Assert.Equal("5D-41-40-2A-BC-4B-2A-76-B9-71-9D-91-10-17-C5-92", MD5.EncryptBitConvert("hello"));
        }

        [Fact]
        public void RsaRoundTripsThroughKeyFile()
        {
            // A fresh 1024-bit key is written as XML with its private parameters, because
            // InitCrypto loads the whole key pair from a file path and decryption needs the
            // private half.
            var key = new RSACryptoServiceProvider(1024);
            string file = Path.GetTempFileName();
            File.WriteAllText(file, key.ToXmlString(true));
            var rsa = new RSACrypto();
            rsa.InitCrypto(file);
            Assert.Equal("secret", Encoding.ASCII.GetString(rsa.Decrypt(rsa.Encrypt("secret"))));
            // Vietnamese text survives the round trip only if Encrypt turns strings into UTF-8.
            // Decoding the ASCII case as ASCII still works because ASCII characters have the same
            // bytes in UTF-8.
            Assert.Equal("mật khẩu", Encoding.UTF8.GetString(rsa.Decrypt(rsa.Encrypt("mật khẩu"))));
            // Comparing the public modulus shows that the loaded key is the one written to the
            // file, not a newly generated one.
            Assert.Equal(key.ExportParameters(false).Modulus, rsa.ExportParameters(false).Modulus);
            File.Delete(file);
        }

        [Fact]
        public void ChallengeIsHashOfLetterSaltAndKey()
        {
            // salt starts as null and is passed by ref, so CreateChallengeString must create the
            // salt and hand it back to the caller.
            byte[] key = { 1, 2, 3 }, salt = null;
            string challenge = EncryptUtils.CreateChallengeString(key, ref salt);
            // The salt is 64 bytes that alternate between an uppercase letter at even positions
            // and a lowercase letter at odd positions. The challenge is the Base64 SHA-1 of the
            // salt followed by the key bytes.
            Assert.Equal(64, salt.Length);
            Assert.True(salt.Where((b, i) => i % 2 == 0).All(b => b >= 'A' && b <= 'Z'));
            Assert.True(salt.Where((b, i) => i % 2 == 1).All(b => b >= 'a' && b <= 'z'));
            Assert.Equal(Convert.ToBase64String(new SHA1Managed().ComputeHash(salt.Concat(key).ToArray())), challenge);
        }

        [Fact]
        public void ConfigurationReadsTypedSettings()
        {
            // These keys are read from the test project's app settings. Where a key is absent, the
            // second argument is returned, as the Missing cases show.
            Assert.Equal(2.5, ConfigurationUtils.ReadParamDouble("TestDouble", 0));
            Assert.Equal(42, ConfigurationUtils.ReadParamInt32("TestInt", 0));
            Assert.Equal(7, ConfigurationUtils.ReadParamInt32("Missing", 7));
            Assert.Equal("hello", ConfigurationUtils.ReadParamString("TestString", null));
            Assert.Equal("x", ConfigurationUtils.ReadParamString("Missing", "x"));
            Assert.True(ConfigurationUtils.ReadParamBoolean("TestBool", false));
            Assert.Equal(new TimeSpan(14, 30, 0), ConfigurationUtils.ReadTimeSpan("TestTimeSpan"));
            // ReadTimeSpan takes no default argument and returns TimeSpan.MinValue for a missing
            // key.
            Assert.Equal(TimeSpan.MinValue, ConfigurationUtils.ReadTimeSpan("Missing"));
            Assert.Equal(new[] { 1, 2, 3 }, ConfigurationUtils.ReadInt32List("TestIntList"));
            // The listed dates carry no year and come back in the current year. They keep their
            // stored order, 25 December before 1 May, so the list is not sorted.
            int y = DateTime.Now.Year;
            Assert.Equal(new[] { new DateTime(y, 12, 25), new DateTime(y, 5, 1) }, ConfigurationUtils.ReadDateTimeList("TestDateList"));
        }

        [Fact]
        public void DataUtilsConvertsValuesAndDbNull()
        {
            // DBNull maps to a neutral value for each type: DateTime.MinValue, an empty string, 0
            // or 0m. GetString also trims the value, and GetChar turns null into a space.
            Assert.Equal(new DateTime(2024, 1, 2), DataUtils.GetDateTime(new DateTime(2024, 1, 2)));
            Assert.Equal(DateTime.MinValue, DataUtils.GetDateTime(DBNull.Value));
            Assert.Equal("ab", DataUtils.GetString(" ab "));
            Assert.Equal("", DataUtils.GetString(DBNull.Value));
            Assert.Equal(' ', DataUtils.GetChar(null));
            Assert.Equal(5, DataUtils.GetInt32("5"));
            Assert.Equal(0L, DataUtils.GetInt64(DBNull.Value));
            Assert.True(DataUtils.GetBoolean("true"));
            Assert.Equal(1.5m, DataUtils.GetDecimal(1.5));
            Assert.Equal(0m, DataUtils.GetDecimal(DBNull.Value));
        }

        [Fact]
        public void DataUtilsFormatsNumbers()
        {
            // With EmptyForZero, a non-zero value keeps one decimal place and thousands
            // separators, so 1234.56 becomes "1,234.6". Only zero is blanked. ZeroDecimal prints
            // zero as "0.00".
            Assert.Equal("1,234.6", DataUtils.InvariantFormatValue(1234.56m, DataUtils.NumberStyle.EmptyForZero));
            Assert.Equal("0.00", DataUtils.InvariantFormatValue(0, DataUtils.NumberStyle.ZeroDecimal));
            Assert.Equal("", DataUtils.InvariantFormatVolume(0, DataUtils.NumberStyle.EmptyForZero));
            Assert.Equal("1,234,567", DataUtils.InvariantFormatVolume(1234567, DataUtils.NumberStyle.Normal));
            // FormatValue and FormatVolume use the current thread culture, so the culture is fixed
            // to invariant for the expected strings and restored in finally even if an assertion
            // fails.
            var old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("0", DataUtils.FormatValue(0m));
                Assert.Equal("", DataUtils.FormatVolume(DBNull.Value));
                // Volumes are shown without decimals, so 2.5 is shown as "2". DBNull gives an
                // empty string.
                Assert.Equal("2", DataUtils.FormatVolume(2.5));
            }
            finally { Thread.CurrentThread.CurrentCulture = old; }
        }

        [Fact]
        public void StringHelpersConvertTextAndBytes()
        {
            // Tags are removed, and entities are decoded after that, so the decoded "<i>" stays in
            // the text and &nbsp; becomes a plain space.
            Assert.Equal("a <i> x", StringUtils.StripHtml("<b>a</b>&lt;i&gt;&nbsp;x"));
            // Each of the characters ' - % ( ) is replaced by one space, with none dropped. That
            // is why two spaces stand between "50" and "ok" and one trails the text.
            Assert.Equal("it s 50  ok ", StringUtils.StripSpecialChars("it's-50%(ok)"));
            // An odd-length hex string is padded with a leading zero, so "ABC" is read as 0A BC.
            Assert.Equal(new byte[] { 0x0A, 0xBC }, StringUtils.HexStringToBytes("ABC"));
            Assert.Equal("0AFF", StringUtils.BytesToHexString(new byte[] { 10, 255 }));
            Assert.Equal("010-255", StringUtils.BytesToDecString(new byte[] { 10, 255 }));
            // A byte above 127 is not valid ASCII and decodes as '?'.
            Assert.Equal("Hi?", StringUtils.ASCIIBytesToString(new byte[] { 72, 105, 200 }));
            Assert.Equal("Hi", StringUtils.UTF16BytesToString(new byte[] { 72, 0, 105, 0 }));
            Assert.Equal("Việt", StringUtils.UTF8BytesToString(Encoding.UTF8.GetBytes("Việt")));
            Assert.Equal(new byte[] { 1, 2, 250 }, StringUtils.FromBase64(StringUtils.ToBase64(new byte[] { 1, 2, 250 })));
        }

        /// <summary>
        /// Each row pairs a target encoding with the fixed sample sentence in that encoding. The
        /// sentence is converted from Unicode to the target encoding and back again.
        /// </summary>
        [Theory]
        [InlineData(FontIndex.iVNI, "Coäng hoøa xaõ hoäi chuû nghóa Vieät Nam, ÑÖÔÏC")]
        [InlineData(FontIndex.iTCV, "Céng hßa x· héi chñ nghÜa ViÖt Nam, §¦îC")]
        [InlineData(FontIndex.iVIQ, "Co^.ng ho`a xa~ ho^.i chu? nghi~a Vie^.t Nam, DDU+O+.C")]
        [InlineData(FontIndex.iNCR, "C&#7897;ng h&#242;a x&#227; h&#7897;i ch&#7911; ngh&#297;a Vi&#7879;t Nam, &#272;&#431;&#7906;C")]
        [InlineData(FontIndex.iUTF, "C\u00E1\u00BB\u0099ng h\u00C3\u00B2a x\u00C3\u00A3 h\u00E1\u00BB\u0099i ch\u00E1\u00BB\u00A7 ngh\u00C4\u00A9a Vi\u00E1\u00BB\u0087t Nam, \u00C4\u0090\u00C6\u00AF\u00E1\u00BB\u00A2C")]
        [InlineData(FontIndex.iCP1258, "C\u00F4\u00F2ng ho\u00CCa xa\u00DE h\u00F4\u00F2i chu\u00D2 nghi\u00DEa Vi\u00EA\u00F2t Nam, \u00D0\u00DD\u00D5\u00F2C")]
        [InlineData(FontIndex.iUTH, "Co\u0323\u0302ng ho\u0300a xa\u0303 ho\u0323\u0302i chu\u0309 nghi\u0303a Vie\u0323\u0302t Nam, \u0110U\u031BO\u031B\u0323C")]
        public void ConvertFontBetweenUnicodeAndEncoding(FontIndex font, string encoded)
        {
            const string uni = "Cộng hòa xã hội chủ nghĩa Việt Nam, ĐƯỢC";
            Assert.Equal(encoded, StringUtils.ConvertFont(uni, FontIndex.iUNI, font));
            // TCVN3 has no capitals with a tone, so Ợ comes back as ợ.
            Assert.Equal(font == FontIndex.iTCV ? uni.Replace("Ợ", "ợ") : uni, StringUtils.ConvertFont(encoded, font, FontIndex.iUNI));
        }

        [Fact]
        public void ConvertFontBetweenLegacyEncodings()
        {
            // Conversion works directly between two legacy encodings. Converting to the unsigned
            // form removes all diacritics and turns the doubled d into a plain d.
            Assert.Equal("ViÖt Nam ®­îc", StringUtils.ConvertFont("Vieät Nam ñöôïc", FontIndex.iVNI, FontIndex.iTCV));
            Assert.Equal("Viet Nam duoc", StringUtils.ConvertFont("Vie^.t Nam ddu+o+.c", FontIndex.iVIQ, FontIndex.iNOSIGN));
        }
    }
}
