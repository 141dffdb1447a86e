/*
 * Holds query parameters: a single Taxcode, a separate TaxCodes string, a non-nullable FromDate to
 * ToDate range, Period and Action.
 */
using System;

namespace Einvoince.Domain
{
   public class TraCuuThueModel
    {
        public string Taxcode { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string Period { get; set; }
        public string Action { get; set; }

        public string TaxCodes { get; set; }
    }
}
