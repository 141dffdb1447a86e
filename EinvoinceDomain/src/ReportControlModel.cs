/*
 * One report row per customer: tax code, name, package, money as a nullable number plus two
 * preformatted strings, discount, agency, contact details and dates.
 */
using System;

namespace Einvoince.Domain
{
    public class ReportControlModel
    {
        public int STT { get; set; }
        public string Taxcode { get; set; }
        public string Name { get; set; }
        public string PackageName { get; set; }
        /// <summary>
        /// Moneys may be null while strMoneys and strMoneysVAT hold text; the class derives neither
        /// string.
        /// </summary>
        public decimal? Moneys { get; set; }
        public string strMoneys { get; set; }
        public string strMoneysVAT { get; set; }
        public int? Discount { get; set; }
        public DateTime? AmountDate { get; set; }
        public string AgencyName { get; set; }
        public int AgencyId { get; set; }
        public string Amountby { get; set; }
        public string PhoneNumber { get; set; }
        public string ContactEmail { get; set; }
        public DateTime? IssuerDate { get; set; }
        public DateTime? CreateDate { get; set; }
        public string System { get; set; }
    }
}
