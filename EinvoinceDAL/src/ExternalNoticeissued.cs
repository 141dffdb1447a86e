/*
 * Record with template number, symbol and CurrentNumber for a customer and branch, plus status and
 * audit stamps. Every field but Id is nullable.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class ExternalNoticeissued
    {
        public int Id { get; set; }
        /// <summary>
        /// Tempt is an int here, while the invoice records keep TemptCode as a string.
        /// </summary>
        public Nullable<int> Tempt { get; set; }
        public string Symbol { get; set; }
        public Nullable<int> CurrentNumber { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> BranchId { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    }
}
