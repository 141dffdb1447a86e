/*
 * Holds a single Token string, set and read as one value.
 */
namespace Einvoince.Domain
{
    public class ConfigLoginModel
    {
        public string Token { set; get; }
    }
}
