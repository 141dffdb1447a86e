/*
 * Holds one payment method row with no logic; PaymentMethodID is a string, not an int.
 */
using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Payment method (bank account) customers can pay to (PaymentMethod columns by
    /// name).
    /// </summary>
    public class PaymentMethodModel
    {
        public string PaymentMethodID { get; set; }
        public string AccountNumber { get; set; }
        public string BankName { get; set; }
        public string AccountHolderName { get; set; }
        public string MethodName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// IsActive is Nullable&lt;bool&gt;, so an unset value is null rather than false, and a
        /// filter has to decide how to treat null.
        /// </summary>
        public Nullable<bool> IsActive { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> UpdatedOn { get; set; }
        public Nullable<int> UpdatedBy { get; set; }
    }
}
