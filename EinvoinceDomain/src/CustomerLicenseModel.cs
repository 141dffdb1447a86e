/*
 * Carries one customer license row: audit fields, the licensed period, a Status, a set of
 * temporary-period fields and a ContractId, followed by extra display and paging values. Status,
 * TemporaryDays and TemporaryCount are non-nullable ints, so they read 0 when unset, while the
 * temporary dates and TemporaryChangeBy stay null.
 */
using System;

namespace Einvoince.Domain
{
    public class CustomerLicenseModel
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
        /// These values sit apart from the core license fields: contact number, package and status
        /// names, quantity, unit and license type, carried next to the row.
        /// </summary>
        public string ContactNumber { get; set; }
        public string PackageName { get; set; }
        public string StatusName { get; set; }
        public int? Quantum { get; set; }
        public string Unit { get; set; }
        public int? LicenseType { get; set; }
        public int? Quantity { get; set; }
        /// <summary>
        /// Paging counts are carried on each row; nothing in this class keeps TotalResult and
        /// TotalPages consistent with each other.
        /// </summary>
        public int TotalResult { get; set; }
        public int TotalPages { get; set; }
        #endregion
    }
}
