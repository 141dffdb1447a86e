/*
 * Product catalog row tied to an optional customer: code, name, unit, optional price and audit
 * fields; nothing here makes ProductCode unique per customer.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblProduct
    {
        public long Id { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string Unit { get; set; }
        public Nullable<decimal> Price { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    
        public tblProduct()
        {
        }
    }
}
