/*
 * Holds a certificate record together with display and paging data. The dates appear both as
 * DateTime? values and as separate strings, and TotalCertificates and TotalPages sit on each row.
 * The string and DateTime forms are independent properties, so nothing in this class keeps them in
 * step.
 */
using System;

namespace Einvoince.Domain
{
    public class CertificateModel
    {
        public long Id { get; set; }
        public string SerialNumber { get; set; }
        public string Certificate { get; set; }
        public DateTime? IssuedDate { get; set; }
        public DateTime? ExpireDate { get; set; }
        public string IssuedDateString { get; set; }
        public string ExpireDateString { get; set; }
        public string OwnerName { get; set; }
        public string SignTypeName { get; set; }
        public int Status { get; set; }
        public int? CustomerId { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public int? BranchId { get; set; }
        public string Access_token { get; set; }
        public int? AgencyId { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string TaxCode { get; set; }
        public int? IssuedType { get; set; }
        public string IssuerName { get; set; }
        public int? DeclarationId { get; set; }
        public string SignUsers { get; set; }
        /// <summary>
        /// A plain bool set by whatever code fills the model; this class does not derive it from
        /// ExpireDate.
        /// </summary>
        public bool IsExpiredCert { get; set; }
        public string FullName { get; set; }
        public string ModifiedByName { get; set; }
        /// <summary>
        /// Reads 0 when not filled.
        /// </summary>
        public int TotalCertificates { get; set; }
        public int TotalPages { get; set; }
    }
}
