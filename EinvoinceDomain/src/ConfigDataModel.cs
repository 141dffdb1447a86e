/*
 * Pairs a string Id and a string Value with an integer User_Id.
 */
namespace Einvoince.Domain
{
    public class ConfigDataModel
    {
        public string Id { get; set; }
        public int User_Id { get; set; }
        public string Value { get; set; }
    }
}
