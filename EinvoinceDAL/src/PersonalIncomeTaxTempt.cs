/*
 * Maps one PersonalIncomeTaxTempt row made of contact, bank, code, symbol, type and image fields.
 * It is linked to a PersonalIncomeTaxFormNo and a tblCustomer through nullable ids and
 * navigations, and it owns PersonIncomeTaxNoticeIssued and DocumentSampleHistory collections. Each
 * PersonIncomeTaxNoticeIssued refers back to it through a required int PersonalIncomeTaxTemptId.
 */
namespace Einvoince.DAL
{
    using System;
    using System.Collections.Generic;
    
    public partial class PersonalIncomeTaxTempt
    {
        /// <summary>
        /// Both child collections start empty, so a new row can collect notices and history rows
        /// before it is saved. Neither is null on a constructed instance unless a caller assigns
        /// null.
        /// </summary>
        public PersonalIncomeTaxTempt()
        {
            this.PersonIncomeTaxNoticeIssued = new HashSet<PersonIncomeTaxNoticeIssued>();
            this.DocumentSampleHistory = new HashSet<DocumentSampleHistory>();
        }
    
        public int Id { get; set; }
        /// <summary>
        /// CustomerID and PersonalIncomeTaxFormNoId are nullable ints, so code must check HasValue
        /// before using them as keys.
        /// </summary>
        public Nullable<int> CustomerID { get; set; }
        public Nullable<int> PersonalIncomeTaxFormNoId { get; set; }
        public string Name { get; set; }
        public string Taxcode { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public string Fax { get; set; }
        public string AccBank { get; set; }
        public string Bank { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public Nullable<int> Status { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<int> CusDocumentTemptId { get; set; }
        public string Img { get; set; }
        public string Img2 { get; set; }
        public string Img3 { get; set; }
        public string Type { get; set; }
        public Nullable<int> OldID { get; set; }
    
        public virtual PersonalIncomeTaxFormNo PersonalIncomeTaxFormNo { get; set; }
        public virtual tblCustomer tblCustomer { get; set; }
        public virtual ICollection<PersonIncomeTaxNoticeIssued> PersonIncomeTaxNoticeIssued { get; set; }
        public virtual ICollection<DocumentSampleHistory> DocumentSampleHistory { get; set; }
    }
}
