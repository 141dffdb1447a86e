namespace Library
{
    public static class Encrypt
    {
        /// <summary>
        /// MD5 of the UTF-8 bytes of the text, as 32 lowercase hex digits (MD5.Encrypt); null is
        /// taken as empty text.
        /// </summary>
        public static string EnCodeMD5(string text)
        {
            return Library.Encryption.MD5.Encrypt(text ?? string.Empty);
        }
    }
}
