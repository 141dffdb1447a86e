/*
 * One logged user action with a nullable user and date, an action string, a data string and an int
 * Time.
 */
using System;

namespace Einvoince.Domain
{
    public class LogActionModel
    {
        public long Id { get; set; }
        public Nullable<int> UserId { get; set; }
        public string Action { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public string Data { get; set; }
        public int Time { get; set; }
    }
}
