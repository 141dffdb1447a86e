/*
 * Holds one alert with a title and content, a From/to time window, and a show flag for each
 * audience.
 */
using System;

namespace Einvoince.Domain
{
    public class AlertModel
    {
        public int Id { get; set; }
        public string TaxCode { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Non-nullable, so an unset From or to reads DateTime.MinValue.
        /// </summary>
        public DateTime From { get; set; }
        public DateTime to { get; set; }
        public int? ShowAdmin { get; set; }
        public int? ShowAgency { get; set; }
        public int? ShowUser { get; set; }
        public bool IsAllowShowNotice { get; set; }
    }
}
