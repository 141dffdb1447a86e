/*
 * Records a change of agency for a tax code, with the old and new agency strings, who made the
 * change, when, notes, and a user name stored as text.
 */
using System;

namespace Einvoince.Domain
{
    public class LogExchangeAgencyModel
    {
        public long Id { get; set; }
        public Nullable<int> UserId { get; set; }
        public string Taxcode { get; set; }
        public string AgencyOld { get; set; }
        public string AgencyNew { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public string Notes { get; set; }
        public string UserName { get; set; }
    }
}
