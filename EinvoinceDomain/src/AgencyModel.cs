/*
 * Holds one agency record: contact and tax details, representative details, a Status, an optional
 * Type and Discount, and audit fields.
 */
using System;

namespace Einvoince.Domain
{   
    public class AgencyModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Taxcode { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string RepName { get; set; }
        public int? Type { get; set; }
        /// <summary>
        /// Nullable int, so a missing discount stays null rather than 0; the class does no range
        /// checks on the value.
        /// </summary>
        public int? Discount { get; set; }
        public int Status { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        /// <summary>
        /// ParentId and ParentAdminId are nullable ints, so a record with no parent carries null in
        /// both.
        /// </summary>
        public int? ParentId { get; set; }
        public int? ParentAdminId { get; set; }
        public string RepresentId { get; set; }
        public string CompanyName { get; set; }
        public DateTime? RepresentIdDate { get; set; }
        public string RepresentPlace { get; set; }
        public string CompanyAdd { get; set; }
        public string ContactName { get; set; }
        public string ContactMobile { get; set; }
        public string ContactId { get; set; }
        public string RepPosition { get; set; }
    }
}
