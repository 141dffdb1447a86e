/*
 * Models a customer license row: audit fields, a licensed date range, a block of Temporary fields
 * with their own dates, count and reasons, plus contract, type and quantity, exposed through
 * CustomerLicenseDAL over RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
using System;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class CustomerLicense
    {
        public int Id { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }        
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.DateTime> LicenseDateFrom { get; set; }
        public Nullable<System.DateTime> LicenseDateTo { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// TemporaryDays and TemporaryCount are non-nullable and read 0 on a new instance, while
        /// the Temporary dates and TemporaryChangeBy start as null.
        /// </summary>
        public int TemporaryDays { get; set; }
        public Nullable<System.DateTime> TemporaryDateFrom { get; set; }
        public Nullable<System.DateTime> TemporaryDateTo { get; set; }
        public int TemporaryCount { get; set; }
        public Nullable<int> TemporaryChangeBy { get; set; }
        public string TemporaryReasons { get; set; }
        public Nullable<int> ContractId { get; set; }
        /// <summary>
        /// Nullable, so a row can carry no LicenseType or Quantity at all.
        /// </summary>
        public Nullable<int> LicenseType { get; set; }
        public Nullable<int> Quantity { get; set; }
    }
	
	public class CustomerLicenseDAL : RepositoryBase<EinvoinceEntities, CustomerLicense>, ICustomerLicenseDAL
    {
        public CustomerLicenseDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ICustomerLicenseDAL : IRepositoryBase<CustomerLicense>
    {
    }
}
