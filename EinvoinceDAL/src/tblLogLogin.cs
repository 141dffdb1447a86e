/*
 * Log row pairing a user id with an action string and a timestamp; all three are optional.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblLogLogin
    {
        public long Id { get; set; }
        public Nullable<int> UserId { get; set; }
        public string Action { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
    
        public tblLogLogin()
        {
        }
    }
}
