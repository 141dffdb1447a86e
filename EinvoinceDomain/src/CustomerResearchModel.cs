/*
 * Holds one record tying a Code and a CustomerId to a ConnectionString, with nullable status and
 * audit fields. It also holds the customer's tax code and name, plus TotalResult and TotalPages
 * for paged lists.
 */
using System;
namespace Einvoince.Domain
{
    public class CustomerResearchModel
    {
        public int ID { get; set; }
        public string Code { get; set; }
        public int CustomerId { get; set; }
        public string ConnectionString { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string CustomerTaxcode { get; set; }
        public string CustomerName { get; set; }
        public int TotalResult { get; set; }
        public int TotalPages { get; set; }
    }
}
