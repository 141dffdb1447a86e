/*
 * Holds one notice row as settable properties with no logic of its own, so each value, including
 * the GeneralUsed counts and the approval flag, is whatever the code that fills the object
 * assigns.
 */
using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Issuance notice of a customer: the notice columns by name, with the
    /// template's code and type, the customer's name and tax code, the numbers left when the
    /// notice shares a licence (GeneralUsed), and whether it is the issued (not expired) one.
    /// </summary>
    public class NoticeCustomerModel
    {
        public int Id { get; set; }
        public int IvoiceTemptId { get; set; }
        public string Symbol { get; set; }
        public Nullable<int> ContractNumberId { get; set; }
        /// <summary>
        /// Number, FromNumber and ToNumber are plain ints, so a row that leaves them unset reads 0
        /// rather than null, and nothing here checks that FromNumber is at most ToNumber.
        /// </summary>
        public int Number { get; set; }
        public int FromNumber { get; set; }
        public int ToNumber { get; set; }
        public Nullable<System.DateTime> NoticeissuedDate { get; set; }
        /// <summary>
        /// CustomerId, like the other Nullable&lt;int&gt; members, stays null until set, so readers
        /// must handle null before using it as a key.
        /// </summary>
        public Nullable<int> CustomerId { get; set; }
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
        public int CMa { get; set; }
        public string MCCQT { get; set; }
        public Nullable<int> CMTMTTien { get; set; }
        public Nullable<int> ExcludeSign { get; set; }
        public Nullable<int> CustomerLicenseId { get; set; }
        public string TemptCode { get; set; }
        public string InvoiceTemptType { get; set; }
        public string CustomerName { get; set; }
        public string TaxCode { get; set; }
        public string CreateName { get; set; }
        public string ModifiedName { get; set; }
        public Nullable<int> CustomerLicenseQuantity { get; set; }
        /// <summary>
        /// Both GeneralUsed counts default to 0 when not filled, which cannot be told apart from a
        /// real count of 0.
        /// </summary>
        public int ToNumberGeneralUsed { get; set; }
        public int RemainNumberGeneralUsed { get; set; }
        /// <summary>
        /// Defaults to false, so the notice reads as not the issued one unless the filler sets it.
        /// </summary>
        public bool isApproved { get; set; }
    }
}
