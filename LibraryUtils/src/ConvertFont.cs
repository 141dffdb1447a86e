using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Library.Utils
{
    /// <summary>
    /// Converts Vietnamese text between the encodings FontIndex names, going source -> Unicode -> target.
    /// The byte encodings (UTF-8, TCVN3, VNI, Windows-1258) are held as strings of 8-bit characters.
    /// </summary>
    public class ConvertFont
    {
        // Every letter table runs: a ă â e ê i o ô ơ u ư y, each with no tone, huyền, hỏi, ngã, sắc, nặng; then đ.
        private const string UniLower = "aàảãáạăằẳẵắặâầẩẫấậeèẻẽéẹêềểễếệiìỉĩíịoòỏõóọôồổỗốộơờởỡớợuùủũúụưừửữứựyỳỷỹýỵđ";
        private const string UniUpper = "AÀẢÃÁẠĂẰẲẴẮẶÂẦẨẪẤẬEÈẺẼÉẸÊỀỂỄẾỆIÌỈĨÍỊOÒỎÕÓỌÔỒỔỖỐỘƠỜỞỠỚỢUÙỦŨÚỤƯỪỬỮỨỰYỲỶỸÝỴĐ";
        // TCVN3 (ABC): one byte a letter. Capitals with a tone have no code of their own and take the small letter's.
        private const string TcvLower = "aµ¶·¸¹¨»¼½¾Æ©ÇÈÉÊËeÌÎÏÐÑªÒÓÔÕÖi×ØÜÝÞoßáâãä«åæçèé¬êëìíîuïñòóô\u00ADõö÷øùyúûüýþ®";
        private const string TcvUpper = "Aµ¶·¸¹¡»¼½¾Æ¢ÇÈÉÊËEÌÎÏÐÑ£ÒÓÔÕÖI×ØÜÝÞOßáâãä¤åæçèé¥êëìíîUïñòóô¦õö÷øùYúûüýþ§";
        // VNI-Windows: base letter then the mark byte(s); capitals are the same forms in capitals.
        private const string VniLower = "a aø aû aõ aù aï aê aè aú aü aé aë aâ aà aå aã aá aä e eø eû eõ eù eï eâ eà eå eã eá eä " +
            "i ì æ ó í ò o oø oû oõ où oï oâ oà oå oã oá oä ô ôø ôû ôõ ôù ôï u uø uû uõ uù uï ö öø öû öõ öù öï y yø yû yõ yù î ñ";
        // VIQR: letter shape, then tone; đ is "dd".
        private static readonly string[] ViqShapes = "a a( a^ e e^ i o o^ o+ u u+ y".Split(' ');
        private const string ViqTones = "`?~'.";
        // Windows-1258 keeps the shaped letter and writes the tone as a combining mark.
        private const string ToneMarks = "\u0300\u0309\u0303\u0301\u0323";

        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        private static readonly Dictionary<FontIndex, string[]> Tables = new Dictionary<FontIndex, string[]>();

        static ConvertFont()
        {
            string[] vni = VniLower.Split(' ');
            foreach (FontIndex f in new[] { FontIndex.iUNI, FontIndex.iTCV, FontIndex.iVNI, FontIndex.iVIQ, FontIndex.iNOSIGN, FontIndex.iCP1258 })
                Tables[f] = new string[146];
            for (int i = 0; i < 146; i++)
            {
                bool upper = i >= 73;
                int k = i % 73, tone = k % 6;
                string uni = (upper ? UniUpper : UniLower)[k].ToString();
                string viq = k == 72 ? "dd" : ViqShapes[k / 6] + (tone == 0 ? "" : ViqTones[tone - 1].ToString());
                Tables[FontIndex.iUNI][i] = uni;
                Tables[FontIndex.iTCV][i] = (upper ? TcvUpper : TcvLower)[k].ToString();
                Tables[FontIndex.iVNI][i] = upper ? vni[k].ToUpperInvariant() : vni[k];
                Tables[FontIndex.iVIQ][i] = upper ? viq.ToUpperInvariant() : viq;
                Tables[FontIndex.iNOSIGN][i] = Tables[FontIndex.iVIQ][i].Substring(0, 1);
                Tables[FontIndex.iCP1258][i] = k == 72 || tone == 0 ? uni
                    : (upper ? UniUpper : UniLower)[k - tone] + ToneMarks[tone - 1].ToString();
            }
        }

        public void Convert(ref string sz, FontIndex srcFont, FontIndex dstFont)
        {
            if (string.IsNullOrEmpty(sz) || srcFont == dstFont || srcFont == FontIndex.iNotKnown || dstFont == FontIndex.iNotKnown)
                return;
            sz = FromUnicode(ToUnicode(sz, srcFont).Normalize(NormalizationForm.FormC), dstFont);
        }

        private static string ToUnicode(string s, FontIndex font)
        {
            switch (font)
            {
                case FontIndex.iNCR:
                    return Regex.Replace(s, "&#(x[0-9a-f]{1,6}|[0-9]{1,7});", FromNcr, RegexOptions.IgnoreCase);
                case FontIndex.iUTF:
                    return Encoding.UTF8.GetString(Latin1.GetBytes(s));
                case FontIndex.iCP1258:
                    return Encoding.GetEncoding(1258).GetString(Latin1.GetBytes(s));
                case FontIndex.iTCV:
                case FontIndex.iVNI:
                case FontIndex.iVIQ:
                    return Decode(s, Tables[font]);
                default:
                    // iUNI and iUTH are Unicode already; iNOSIGN has lost its marks.
                    return s;
            }
        }

        private static string FromUnicode(string s, FontIndex font)
        {
            switch (font)
            {
                case FontIndex.iNCR:
                    var sb = new StringBuilder();
                    for (int i = 0; i < s.Length; i++)
                    {
                        if (s[i] < 128) { sb.Append(s[i]); continue; }
                        int cp = char.IsSurrogatePair(s, i) ? char.ConvertToUtf32(s[i], s[++i]) : s[i];
                        sb.Append("&#").Append(cp).Append(';');
                    }
                    return sb.ToString();
                case FontIndex.iUTF:
                    return Latin1.GetString(Encoding.UTF8.GetBytes(s));
                case FontIndex.iUTH:
                    return s.Normalize(NormalizationForm.FormD);
                case FontIndex.iCP1258:
                    return Latin1.GetString(Encoding.GetEncoding(1258).GetBytes(Encode(s, Tables[font])));
                case FontIndex.iTCV:
                case FontIndex.iVNI:
                case FontIndex.iVIQ:
                case FontIndex.iNOSIGN:
                    return Encode(s, Tables[font]);
                default:
                    return s;
            }
        }

        private static string FromNcr(Match m)
        {
            string v = m.Groups[1].Value;
            int cp = char.ToLowerInvariant(v[0]) == 'x' ? int.Parse(v.Substring(1), NumberStyles.HexNumber) : int.Parse(v);
            return cp > 0x10FFFF || (cp >= 0xD800 && cp <= 0xDFFF) ? m.Value : char.ConvertFromUtf32(cp);
        }

        private static string Encode(string s, string[] forms)
        {
            var map = new Dictionary<char, string>();
            for (int i = 0; i < forms.Length; i++)
                map[Tables[FontIndex.iUNI][i][0]] = forms[i];
            var sb = new StringBuilder(s.Length * 2);
            foreach (char c in s)
            {
                string f;
                sb.Append(map.TryGetValue(c, out f) ? f : c.ToString());
            }
            return sb.ToString();
        }

        // Longest match first, so VNI "oâ" reads as ô before "o"; the first letter listed wins a shared form.
        private static string Decode(string s, string[] forms)
        {
            var map = new Dictionary<string, string>();
            for (int i = 0; i < forms.Length; i++)
                if (!map.ContainsKey(forms[i]))
                    map[forms[i]] = Tables[FontIndex.iUNI][i];
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length;)
            {
                int len = System.Math.Min(3, s.Length - i);
                string u = null;
                for (; len > 0 && !map.TryGetValue(s.Substring(i, len), out u); len--) { }
                if (len == 0) { sb.Append(s[i]); i++; }
                else { sb.Append(u); i += len; }
            }
            return sb.ToString();
        }
    }
}
