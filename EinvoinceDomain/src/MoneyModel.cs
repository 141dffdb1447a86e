/*
 * Describes a currency with its code and display text, rounding settings for each kind of amount,
 * separator strings, and paging totals carried on the record itself.
 */
using System;

namespace Einvoince.Domain
{
    public class MoneyModel
    {
        public Int32 Id { get; set; }
        public String Name { get; set; }
        public String Code { get; set; }
        public String Description { get; set; }
        /// <summary>
        /// Rounding settings are ints that default to 0 when not assigned; the class applies none
        /// of them itself.
        /// </summary>
        public Int32 RoundProductPrice { get; set; }
        public Int32 RoundAmountProduct { get; set; }
        public Int32 RoundAmountBeforeTax { get; set; }
        public Int32 RoundAmountTax { get; set; }
        public Int32 RoundAmountAfterTax { get; set; }
        public String SplitNgan { get; set; }
        public String SplitThapPhan { get; set; }
        public String DonViLe { get; set; }
        public Int32 TotalResult { get; set; }
        public Int32 TotalPages { get; set; }
        public Int32 RoundProductQuantity { get; set; }
    }
}
