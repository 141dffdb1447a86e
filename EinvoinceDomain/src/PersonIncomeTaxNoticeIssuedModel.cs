/*
 * Holds one notice row with no logic; nothing here checks the number fields against each other, so
 * any rule between FromNumber, ToNumber, CurrentNumber, OldNumber and Number is kept by the code
 * that writes them.
 */
using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Issuance notice of PIT withholding documents, with its template code, the
    /// customer's tax code and the declaration / contract numbers shown with it.
    /// </summary>
    public class PersonIncomeTaxNoticeIssuedModel
    {
        public int Id { get; set; }
        public int PersonalIncomeTaxTemptId { get; set; }
        public string Symbol { get; set; }
        public Nullable<int> ContractNumberId { get; set; }
        public int Number { get; set; }
        public int FromNumber { get; set; }
        public int ToNumber { get; set; }
        public int OldNumber { get; set; }
        public Nullable<System.DateTime> NoticeissuedDate { get; set; }
        /// <summary>
        /// CustomerId and Status are non-nullable and read 0 when unset; Status holds the notice
        /// codes listed in NoticeEnums, such as 2 for an approved notice.
        /// </summary>
        public int CustomerId { get; set; }
        public int Status { get; set; }
        public string FileUrl { get; set; }
        /// <summary>
        /// NumberDelete is nullable, unlike the other counts, so null must be handled as its own
        /// case rather than read as 0.
        /// </summary>
        public Nullable<int> NumberDelete { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string CancelReasons { get; set; }
        public int CurrentNumber { get; set; }
        public Nullable<int> BranchId { get; set; }
        public Nullable<int> DeclarationPersonalIncomeTaxId { get; set; }
        public string TemptCode { get; set; }
        public string TaxCode { get; set; }
        public string DeclarationNo { get; set; }
        public string ContractNo { get; set; }
    }
}
