/*
 * Pairs a UserModel with a token string in one object.
 */
namespace Einvoince.Domain
{
    public class APIUserModel
    {
        public UserModel User { set; get; }
        public string Token { set; get; }
    }
}
