/*
 * Log row for a user action: user, action name, timestamp, free-form Data text and an optional
 * Time value; only Id is non-nullable.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblLogAction
    {
        public long Id { get; set; }
        public Nullable<int> UserId { get; set; }
        public string Action { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public string Data { get; set; }
        public Nullable<int> Time { get; set; }
    
        public tblLogAction()
        {
        }
    }
}
