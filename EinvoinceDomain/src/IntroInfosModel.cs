/*
 * Holds dashboard counters and yes/no flags as plain values. Also defines a Json.NET date
 * converter with a fixed day/month/year format.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Einvoince.Domain
{
    public class IntroInfosModel
    {
        public int TotalInWeek { get; set; }
        public int TotalInMonth { get; set; }
        public int TotalInPeriod { get; set; }

        public bool IsExistedPersonalIncomeTax { get; set; }
        public bool IsExistedLicenses { get; set; }

        public int TotalNoticeUsing { get; set; }
        public int TotalNoticeRegister { get; set; }
        public int TotalNoticeRemain { get; set; }
    }

    /// <summary>
    /// Internal to this assembly. It swaps the ISO default for the pattern dd/MM/yyyy, which has a
    /// two-digit day and month and a four-digit year. Any time of day is dropped when a value is
    /// written.
    /// </summary>
    class CustomDateTimeConverter : IsoDateTimeConverter
    {
        public CustomDateTimeConverter()
        {
            base.DateTimeFormat = "dd/MM/yyyy";
        }
    }
}
