/*
 * Carries one customer license record: audit fields, a licensed date range, a Status, two contract
 * links, and certificate data such as tax code, issue and expiry dates, certificate text, serial
 * number and an access token. Id and Status are plain ints. Every other field is nullable or a
 * string, so a new instance leaves them null.
 */
using System;

namespace Einvoince.Domain
{
    public class CustomerHSMLicenseModel
    {
        public int Id { get; set; }
        public int? CustomerId { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? LicenseDateFrom { get; set; }
        public DateTime? LicenseDateTo { get; set; }
        public int Status { get; set; }
        public int? ContractId { get; set; }
        public int? ContractIdAppliedFor { get; set; }
        public string Taxcode { get; set; }
        public DateTime? IssuedDate { get; set; }
        public DateTime? ExpireDate { get; set; }
        public string Certificate { get; set; }
        public string SerialNumber { get; set; }
        public string Access_token { get; set; }
    }
}
