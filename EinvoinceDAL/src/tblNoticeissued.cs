/*
 * Describes an issued number range under one invoice template: FromNumber to ToNumber, a count, a
 * current and an old number, status and cancel reasons, plus customer, branch, declaration,
 * licence and audit links.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblNoticeissued
    {
        public int Id { get; set; }
        /// <summary>
        /// Non-nullable, so every row names a template; the tblIvoiceTempt property holds the
        /// related object when it is set or loaded.
        /// </summary>
        public int IvoiceTemptId { get; set; }
        public string Symbol { get; set; }
        public Nullable<int> ContractNumberId { get; set; }
        public int Number { get; set; }
        /// <summary>
        /// FromNumber, ToNumber, Number, CurrentNumber and OldNumber are plain ints defaulting to
        /// 0, and nothing here checks any relation among them, such as CurrentNumber staying within
        /// FromNumber and ToNumber.
        /// </summary>
        public int FromNumber { get; set; }
        public int ToNumber { get; set; }
        public Nullable<System.DateTime> NoticeissuedDate { get; set; }
        public int CustomerId { get; set; }
        public int Status { get; set; }
        public string FileUrl { get; set; }
        public Nullable<int> NumberDelete { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<int> NoticeissuedChangeId { get; set; }
        public string CancelReasons { get; set; }
        public int CurrentNumber { get; set; }
        public Nullable<int> BranchId { get; set; }
        public Nullable<int> DeclarationId { get; set; }
        public Nullable<int> SendInvoiceType { get; set; }
        public int OldNumber { get; set; }
        public Nullable<int> LHHoa { get; set; }
        public string LKDLieu { get; set; }
        /// <summary>
        /// Non-nullable int, so it reads as 0 when not assigned, unlike the nullable fields around
        /// it.
        /// </summary>
        public int CMa { get; set; }
        public string MCCQT { get; set; }
        public Nullable<int> CMTMTTien { get; set; }
        public Nullable<int> ExcludeSign { get; set; }
        public Nullable<int> CustomerLicenseId { get; set; }
    
        public virtual tblIvoiceTempt tblIvoiceTempt { get; set; }

        public tblNoticeissued()
        {
        }
    }
}
