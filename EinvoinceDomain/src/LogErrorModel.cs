/*
 * Holds one stored log entry. Date is a non-nullable DateTime, so an unset entry reads as
 * DateTime.MinValue.
 */
using System;

namespace Einvoince.Domain
{
    public class LogErrorModel
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public string Thread { get; set; }
        public string Level { get; set; }
        public string Logger { get; set; }
        public string Message { get; set; }
        public string Exception { get; set; }
    }
}
