/*
 * Holds one file row with its status and the id, name and tax code of the customer it belongs to.
 * Status and CustomerId are nullable, so a missing value reads null rather than 0.
 */
namespace Einvoince.Domain
{
    public class InputInvoiceUnMapModel
    {
        public int Id { get; set; }
        public string FileName { get; set; }
        public int? Status { get; set; }
        public int? CustomerId { get; set; }
        public string CustomerName { get; set; }

        public string TaxCode { get; set; }

    }
}
