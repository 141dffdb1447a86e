/*
 * Holds one incoming payment row with no logic; every column except Id is nullable or a string, so
 * an unset value reads as null.
 */
using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Incoming payment; Id is the PaymentIncoming key ID, the rest are its columns by
    /// name.
    /// </summary>
    public class PaymentIncomingModel
    {
        public int Id { get; set; }
        public string PaymentFrom { get; set; }
        public string IncomingBankName { get; set; }
        public string IncomingAccountNumber { get; set; }
        public Nullable<System.DateTime> PaymentDate { get; set; }
        /// <summary>
        /// PaymentAmount is Nullable&lt;decimal&gt;, so totals over payments must handle null
        /// before adding.
        /// </summary>
        public Nullable<decimal> PaymentAmount { get; set; }
        /// <summary>
        /// PaymentMethodID is a string, the same type as PaymentMethodModel.PaymentMethodID.
        /// </summary>
        public string PaymentMethodID { get; set; }
        public string TransactionID { get; set; }
        public string PaymentNotes { get; set; }
        public Nullable<int> PaymentID { get; set; }
        public Nullable<int> IncomingType { get; set; }
        public Nullable<int> IncomingStatus { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<int> UpdatedBy { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
    }
}
