using Einvoince.DAL.Infrastructure;
using System;

namespace Einvoince.DAL
{
    /// <summary>
    /// Same columns as tblCompany, plus CustomerId.
    /// </summary>
    public class tblCompanyCus
    {
        public long Id { get; set; }
        public string CompanyName { get; set; }
        public string CompanyTaxcode { get; set; }
        public string CompanyAdd { get; set; }
        public string PhoneNumber { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string ContractName { get; set; }
        public string AccBank { get; set; }
        public string Bank { get; set; }
        /// <summary>
        /// CustomerId is nullable, so a company row need not belong to a customer.
        /// </summary>
        public Nullable<int> CustomerId { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<DateTime> ModifiedDate { get; set; }
    }
    /// <summary>
    /// Adds no members. Everything comes from RepositoryBase over EinvoinceEntities.
    /// </summary>
    public class tblCompanyCusDAL : RepositoryBase<EinvoinceEntities, tblCompanyCus>, ItblCompanyCusDAL
    {
        public tblCompanyCusDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
           : base(databaseFactory)
        {
        }
    }
    public interface ItblCompanyCusDAL : IRepositoryBase<tblCompanyCus>
    {
    }
}
