/*
 * Maps one PersonIncomeTaxNoticeIssued row, which is tied to a PersonalIncomeTaxTempt by a
 * required PersonalIncomeTaxTemptId and its navigation and owns a collection of PersonalIncomeTax
 * rows. It also records a symbol, number fields, customer, branch, status, audit columns and
 * cancel reasons.
 */
namespace Einvoince.DAL
{
    using System;
    using System.Collections.Generic;
    
    public partial class PersonIncomeTaxNoticeIssued
    {
        /// <summary>
        /// The PersonalIncomeTax collection starts as an empty HashSet, so code can add child rows
        /// to a new notice without a null check. A HashSet ignores a second add of the same
        /// instance.
        /// </summary>
        public PersonIncomeTaxNoticeIssued()
        {
            this.PersonalIncomeTax = new HashSet<PersonalIncomeTax>();
        }
    
        public int Id { get; set; }
        public int PersonalIncomeTaxTemptId { get; set; }
        public string Symbol { get; set; }
        public Nullable<int> ContractNumberId { get; set; }
        public int Number { get; set; }
        public int FromNumber { get; set; }
        public int ToNumber { get; set; }
        public int OldNumber { get; set; }
        public Nullable<System.DateTime> NoticeissuedDate { get; set; }
        public int CustomerId { get; set; }
        public int Status { get; set; }
        public string FileUrl { get; set; }
        public Nullable<int> NumberDelete { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string CancelReasons { get; set; }
        public int CurrentNumber { get; set; }
        public Nullable<int> BranchId { get; set; }
        public Nullable<int> DeclarationPersonalIncomeTaxId { get; set; }
    
        public virtual PersonalIncomeTaxTempt PersonalIncomeTaxTempt { get; set; }
        public virtual ICollection<PersonalIncomeTax> PersonalIncomeTax { get; set; }
    }
}
