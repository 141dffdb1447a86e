/*
 * Records a payment against a tblEContract: the received amount, a status code, a transaction id
 * and audit stamps.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class PaymentRecords
    {
        public int PaymentID { get; set; }
        /// <summary>
        /// EcontractID is nullable, so a record can lack a contract id even though the tblEContract
        /// navigation is declared.
        /// </summary>
        public Nullable<int> EcontractID { get; set; }
        public Nullable<decimal> ReceivedAmount { get; set; }
        public Nullable<int> PaymentStatus { get; set; }
        public string TransactionID { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<int> UpdatedBy { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
    
        public virtual tblEContract tblEContract { get; set; }
    }
}
