using Einvoince.DAL.Infrastructure;
using System;

namespace Einvoince.DAL
{
    /// <summary>
    /// Agency record. ParentId and ParentAdminId are nullable, so a top-level agency can leave them
    /// empty.
    /// </summary>
    public class tblAgency
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Taxcode { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string RepName { get; set; }
        public Nullable<int> Type { get; set; }
        /// <summary>
        /// Discount is a nullable int, so it holds only whole values. Null is distinct from zero.
        /// </summary>
        public Nullable<int> Discount { get; set; }
        public int Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<DateTime> ModifiedDate { get; set; }
        public Nullable<int> ParentId { get; set; }
        public Nullable<int> ParentAdminId { get; set; }
        /// <summary>
        /// RepresentId is text, unlike the int ids around it, so do not parse it as a key.
        /// </summary>
        public string RepresentId { get; set; }
        public string CompanyName { get; set; }
        public Nullable<DateTime> RepresentIdDate { get; set; }
        public string RepresentPlace { get; set; }
        public string CompanyAdd { get; set; }
        public string ContactName { get; set; }
        public string ContactMobile { get; set; }
        public string ContactId { get; set; }
        public string RepPosition { get; set; }
    }
    /// <summary>
    /// Adds no members. Everything comes from RepositoryBase over EinvoinceEntities.
    /// </summary>
    public class tblAgencyDAL : RepositoryBase<EinvoinceEntities, tblAgency>, ItblAgencyDAL
    {
        public tblAgencyDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
           : base(databaseFactory)
        {
        }
    }
    public interface ItblAgencyDAL : IRepositoryBase<tblAgency>
    {
    }
}
