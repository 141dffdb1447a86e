/*
 * Pairs a numeric id with the signed XML text for it.
 */
namespace Einvoince.Domain
{
    public class SignXML
    {
        public long id { get; set; }
        public string signedxml { get; set; }
    }
}
