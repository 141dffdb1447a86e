/*
 * Lists a Taxcode with optional branch and customer ids; isBranch is an int, not a bool.
 */
namespace Einvoince.Domain
{
    public class ListTaxcode
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Taxcode { get; set; }
        public int? BranchId { get; set; }
        public int? CustomerId { get; set; }
        public int isBranch { get; set; }
    }
}
