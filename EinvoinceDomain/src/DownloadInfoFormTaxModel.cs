/*
 * Carries a token, status, captcha, IsSuccess flag and comment, all as strings, plus a Log list of
 * LogItem entries. Each entry holds a time, a description, a number and a read flag.
 */
using System.Collections.Generic;

namespace Einvoince.Domain
{
    public class DownloadInfoFormTaxModel
    {
        public string Token { get; set; }
        public string Status { get; set; }
        public string Captcha { get; set; }
        public string IsSuccess { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Log is not initialised, so it is null until a caller assigns a list.
        /// </summary>
        public List<LogItem> Log { get; set; }
    }
    public class LogItem
    {
        public System.DateTime LogTime { get; set; }
        public string Description { get; set; }
        public int Numb { get; set; }
        public bool IsRead { get; set; }
    }
}
