/*
 * Links an Id to optional EContractId, tblContractId and CustomerId values and a creation date; no
 * navigation property is declared.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class PersonalIncomeContract
    {
        public int Id { get; set; }
        public Nullable<int> EContractId { get; set; }
        public Nullable<int> tblContractId { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
    }
}
