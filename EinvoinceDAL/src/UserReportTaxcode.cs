/*
 * Entity behind UserReportTaxcodeDAL that links a user to a Taxcode and a TaxcodeParent, with
 * audit dates and user ids.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class UserReportTaxcode
    {
        public int Id { get; set; }
        public Nullable<int> UserId { get; set; }
        public string Taxcode { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string TaxcodeParent { get; set; }
        /// <summary>
        /// Cased CustomerID here, unlike CustomerId on the other entities, and LINQ queries must
        /// use this exact spelling.
        /// </summary>
        public Nullable<int> CustomerID { get; set; }
    }
}
