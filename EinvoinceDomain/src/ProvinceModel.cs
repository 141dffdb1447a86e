/*
 * A province keyed by a string id, with a name and phone code.
 */
namespace Einvoince.Domain
{
    public class ProvinceModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string PhoneCode { get; set; }
    }
}
