using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Tax code a user may report on, with the customer or branch name and branch
    /// id it belongs to.
    /// </summary>
    public class UserReportTaxcodeModel
    {
        public int Id { get; set; }
        public Nullable<int> UserId { get; set; }
        public string Taxcode { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string TaxcodeParent { get; set; }
        public Nullable<int> CustomerID { get; set; }
        public string Name { get; set; }
        public Nullable<int> BranchId { get; set; }
    }
}
