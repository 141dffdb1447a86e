/*
 * Text message package for a customer: Number and TotalUse are both optional ints, so code
 * comparing them must handle null on either side; Status and Type are strings.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblPackageSMS
    {
        public int Id { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public string Name { get; set; }
        public Nullable<int> Number { get; set; }
        public Nullable<int> TotalUse { get; set; }
        public string Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string Type { get; set; }
        public string PhoneNumber { get; set; }
    
        public tblPackageSMS()
        {
        }
    }
}
