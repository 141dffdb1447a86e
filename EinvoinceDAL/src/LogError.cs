/*
 * Stores one log entry: its date, thread, level, logger name, message and exception text, as plain
 * values set by the caller.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class LogError
    {
        public int Id { get; set; }
        public System.DateTime Date { get; set; }
        public string Thread { get; set; }
        public string Level { get; set; }
        public string Logger { get; set; }
        public string Message { get; set; }
        public string Exception { get; set; }
    }
}
