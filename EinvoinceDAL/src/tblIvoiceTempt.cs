/*
 * Holds an invoice template record: the issuing party's name, tax code and contact details,
 * template code and symbol, image paths, branch data, layout name and audit fields. The
 * constructor fills both collection properties with empty HashSets, so code can add to
 * InvoiceSampleHistory or tblNoticeissued on a new object without a null check. The single-object
 * references tblCusivoiceTempt and tblCustomer start null.
 */
namespace Einvoince.DAL
{
    using System;
    using System.Collections.Generic;
    
    public class tblIvoiceTempt
    {
        public tblIvoiceTempt()
        {
            // Created up front so Add works right after construction; a caller can still replace
            // either collection through its setter.
            this.InvoiceSampleHistory = new HashSet<InvoiceSampleHistory>();
            this.tblNoticeissued = new HashSet<tblNoticeissued>();
        }
    
        public int Id { get; set; }
        public Nullable<int> CustomerID { get; set; }
        public Nullable<int> CusivoiceTemptId { get; set; }
        public string Name { get; set; }
        public string Taxcode { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public string Fax { get; set; }
        public string AccBank { get; set; }
        public string Bank { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public string Img { get; set; }
        public string type { get; set; }
        /// <summary>
        /// Status is a plain int that defaults to 0, while most other numeric fields here are
        /// nullable.
        /// </summary>
        public int Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
        public string img2 { get; set; }
        public Nullable<int> InvoiceIdChange { get; set; }
        public string img3 { get; set; }
        public string BranchName { get; set; }
        public string BranchAdd { get; set; }
        public string BranchTaxcode { get; set; }
        public Nullable<int> BranchId { get; set; }
        public string LayoutName { get; set; }
        /// <summary>
        /// Non-nullable bool, so an unset value reads as false.
        /// </summary>
        public bool CQT { get; set; }
        public Nullable<int> CMTMTTien { get; set; }
        public Nullable<int> ExcludeSign { get; set; }
        public Nullable<int> OldID { get; set; }
        public string Note { get; set; }
        public string Description { get; set; }
    
        public virtual ICollection<InvoiceSampleHistory> InvoiceSampleHistory { get; set; }
        public virtual tblCusivoiceTempt tblCusivoiceTempt { get; set; }
        public virtual tblCustomer tblCustomer { get; set; }
        public virtual ICollection<tblNoticeissued> tblNoticeissued { get; set; }
    }
}
