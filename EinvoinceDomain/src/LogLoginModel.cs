/*
 * One login log entry: nullable user id, action string and nullable date.
 */
using System;

namespace Einvoince.Domain
{
    public class LogLoginModel
    {
        public long Id { get; set; }
        public Nullable<int> UserId { get; set; }
        public string Action { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
    }
}
