using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Product of a customer's catalogue (tblProduct columns by name).
    /// </summary>
    public class ProductModel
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
    }
}
