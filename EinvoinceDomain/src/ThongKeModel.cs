/*
 * Holds four unrelated shapes: a per-period row of five integer counts keyed by a Thang string, an
 * organization record of six strings, an email and password pair, and a token reply with its type
 * and an integer expires_in.
 */
namespace Einvoince.Domain
{
    public class ThongKeModel
    {
        public string Thang { get; set; }
        public int DaPhatHanh { get; set; }
        public int DieuChinh { get; set; }
        public int DaXoa { get; set; }
        public int ThayThe { get; set; }
        public int HuyTB03 { get; set; }
    }
    public class TigprisaLixModel
    {
        public string mA_TO_CHUC { get; set; }
        public string tranG_THAI_HD { get; set; }
        public string teN_TRANG_THAI_HD { get; set; }
        public string teN_TO_CHUC { get; set; }
        public string teN_GIAO_DICH { get; set; }
        public string diA_CHI { get; set; }
    }
    public class TigtaxUserModel
    {
        public string email { get; set; }
        public string password { get; set; }
    }
    public class TigtaxTokenModel
    {
        public string access_Token { get; set; }
        public string token_Type { get; set; }
        public int expires_in { get; set; }
    }
}
