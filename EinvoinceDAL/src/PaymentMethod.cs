/*
 * Describes a payment method keyed by the string PaymentMethodID, with bank account text, a name,
 * a description, an IsActive flag and audit values.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class PaymentMethod
    {
        public string PaymentMethodID { get; set; }
        public string AccountNumber { get; set; }
        public string BankName { get; set; }
        public string AccountHolderName { get; set; }
        public string MethodName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// IsActive is a nullable bool, so it can be left unset as well as true or false.
        /// </summary>
        public Nullable<bool> IsActive { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> UpdatedOn { get; set; }
        public Nullable<int> UpdatedBy { get; set; }
    }
}
