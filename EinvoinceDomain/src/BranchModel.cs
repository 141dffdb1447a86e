/*
 * Holds one branch record with its contact, bank and tax details, a Status and audit fields.
 */
using System;

namespace Einvoince.Domain
{
    public class BranchModel
    {
        public int Id { get; set; }
        /// <summary>
        /// Nullable, so a branch read without a customer link keeps null here rather than 0.
        /// </summary>
        public int? CustomerID { get; set; }
        public string Name { get; set; }
        public string Taxcode { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public string Fax { get; set; }
        public string AccBank { get; set; }
        public string Bank { get; set; }
        public int Status { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
    }
}
