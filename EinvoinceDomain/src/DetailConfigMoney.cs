/*
 * Groups a Currency string with a string Key and Value pair.
 */
namespace Einvoince.Domain
{
    public class DetailConfigMoney
    {
        public string Currency { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
