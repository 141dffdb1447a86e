/*
 * Catalog row for a package: name, an optional Number, a decimal Moneys, a unit, an int Status
 * with a separate nullable DisplayStatus, and audit fields.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblPackage
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Nullable<int> Number { get; set; }
        public Nullable<decimal> Moneys { get; set; }
        public int Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<int> DisplayStatus { get; set; }
        public string Unit { get; set; }
    
        public tblPackage()
        {
        }
    }
}
