/*
 * Log row for a change of agency on a tax code, with the previous and new agency kept as text in
 * AgencyOld and AgencyNew, plus author, time and notes.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblLogExchangeAgency
    {
        public long Id { get; set; }
        public Nullable<int> UserId { get; set; }
        public string Taxcode { get; set; }
        public string AgencyOld { get; set; }
        public string AgencyNew { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public string Notes { get; set; }
    
        public tblLogExchangeAgency()
        {
        }
    }
}
