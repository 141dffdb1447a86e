/*
 * Holds one company record with its tax code, address, contact and bank details and audit fields.
 * It matches CompanyCusModel except that it has no CustomerId and no paging totals.
 */
using System;


namespace Einvoince.Domain
{
    public class CompanyModel
    {
        public long Id { get; set; }
        public string CompanyName { get; set; }
        public string CompanyTaxcode { get; set; }
        public string CompanyAdd { get; set; }
        public string PhoneNumber { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public string ContractName { get; set; }
        public string AccBank { get; set; }
        public string Bank { get; set; }
        
    }
}
