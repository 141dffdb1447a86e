/*
 * Carries the same core license fields as CustomerLicenseModel, with identical names and types
 * from Id through ContractId, and a shorter extra region. The extra region has no LicenseType,
 * Quantity or paging totals. Status, TemporaryDays and TemporaryCount are non-nullable, so they
 * read 0 when unset.
 */
using System;

namespace Einvoince.Domain
{
    public class CustomerPOSLicenseModel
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
        public int TemporaryDays { get; set; }
        public DateTime? TemporaryDateFrom { get; set; }
        public DateTime? TemporaryDateTo { get; set; }
        public int TemporaryCount { get; set; }
        public int? TemporaryChangeBy { get; set; }
        public string TemporaryReasons { get; set; }
        public int? ContractId { get; set; }
        #region Extra Property
        /// <summary>
        /// The extra values are kept apart from the core license fields: contact number, package
        /// and status names, Quantum and Unit.
        /// </summary>
        public string ContactNumber { get; set; }
        public string PackageName { get; set; }
        public string StatusName { get; set; }
        public int? Quantum { get; set; }
        public string Unit { get; set; }
        #endregion
    }
}
