/*
 * Records one incoming payment: who sent it, the bank and account it came into, its date, amount,
 * method, transaction id and notes. It also carries type and status codes and audit stamps.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class PaymentIncoming
    {
        public int ID { get; set; }
        public string PaymentFrom { get; set; }
        public string IncomingBankName { get; set; }
        public string IncomingAccountNumber { get; set; }
        public Nullable<System.DateTime> PaymentDate { get; set; }
        public Nullable<decimal> PaymentAmount { get; set; }
        /// <summary>
        /// PaymentMethodID is a string, like the key of PaymentMethod, and PaymentID is an int,
        /// like PaymentRecords.PaymentID. No navigation joins these records in this class.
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
