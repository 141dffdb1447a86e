/*
 * Log row for a text message: content, phone number, an optional Number, the owning customer, a
 * string status and audit fields.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblLogSMS
    {
        public int Id { get; set; }
        public string Content { get; set; }
        public string PhoneNumber { get; set; }
        public Nullable<int> Number { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public string Status { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    
        public tblLogSMS()
        {
        }
    }
}
