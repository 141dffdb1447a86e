/*
 * Stores one named parameter value for a module and user. The nullable CustomerId can tie it to a
 * customer.
 */
namespace Einvoince.Domain
{
    public class ThirdPartyModel
    {
        public int Id { get; set; }

        public string ModuleName { get; set; }

        public int UserId { get; set; }

        public string ParamName { get; set; }

        public string ParamValue { get; set; }

        public int? CustomerId { get; set; }
    }
}
