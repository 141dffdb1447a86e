/*
 * Plain data record for a province, holding its identifier, name and phone code as strings.
 */
namespace Einvoince.DAL
{
	public class Province
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string PhoneCode { get; set; }
	}
}
