using Einvoince.DAL.Infrastructure;
using System;

namespace Einvoince.DAL
{
    /// <summary>
    /// Branch of a customer. CustomerID is nullable, so a branch row may belong to no customer.
    /// </summary>
    public class tblBranch
    {
        public int Id { get; set; }
        public Nullable<int> CustomerID { get; set; }
        public string Name { get; set; }
        public string Taxcode { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public string Fax { get; set; }
        public string AccBank { get; set; }
        public string Bank { get; set; }
        /// <summary>
        /// Status is required and is an int, unlike the nullable audit columns below.
        /// </summary>
        public int Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<DateTime> ModifiedDate { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
    }
    /// <summary>
    /// Adds no members. Everything comes from RepositoryBase over EinvoinceEntities.
    /// </summary>
    public class tblBranchDAL : RepositoryBase<EinvoinceEntities, tblBranch>, ItblBranchDAL
    {
        public tblBranchDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
           : base(databaseFactory)
        {
        }
    }
    public interface ItblBranchDAL : IRepositoryBase<tblBranch>
    {
    }
}
