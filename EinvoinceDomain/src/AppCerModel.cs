/*
 * Holds one certificate record for a customer: serial number, certificate text, issue and expiry
 * dates, owner and sign type names, plus audit fields.
 */
using System;

namespace Einvoince.Domain
{
    public class AppCerModel
    {
        public long Id { get; set; }
        public string SerialNumber { get; set; }
        public string Certificate { get; set; }
        public DateTime? IssuedDate { get; set; }
        public DateTime? ExpireDate { get; set; }
        public string OwnerName { get; set; }
        public string SignTypeName { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Plain int, unlike the nullable CustomerId on CertificateModel, so an unset value reads
        /// 0.
        /// </summary>
        public int CustomerId { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public int? BranchId { get; set; }
        public string Taxcode { get; set; }
        public string Name { get; set; }
        public string CompanyName { get; set; }
    }
}
