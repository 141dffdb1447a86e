/*
 * Holds one payment record row with no logic; PaymentID is its only non-nullable column.
 */
using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Payment record of an e-contract (PaymentRecords columns by name).
    /// </summary>
    public class PaymentRecordsModel
    {
        public int PaymentID { get; set; }
        /// <summary>
        /// EcontractID is optional, so a record may have no contract id.
        /// </summary>
        public Nullable<int> EcontractID { get; set; }
        /// <summary>
        /// ReceivedAmount is Nullable&lt;decimal&gt;, so sums over records must handle null
        /// explicitly.
        /// </summary>
        public Nullable<decimal> ReceivedAmount { get; set; }
        public Nullable<int> PaymentStatus { get; set; }
        public string TransactionID { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<int> UpdatedBy { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
    }
}
