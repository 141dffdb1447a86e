/*
 * Models a POS license row per customer with audit fields, a licensed date range and the same
 * Temporary fields as CustomerLicense minus TemporaryReasons, exposed through
 * CustomerPOSLicenseDAL over RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
using System;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class CustomerPOSLicense
    {
        public int Id { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.DateTime> LicenseDateFrom { get; set; }
        public Nullable<System.DateTime> LicenseDateTo { get; set; }
        /// <summary>
        /// Status, TemporaryDays and TemporaryCount are non-nullable ints and read 0 until set; the
        /// date fields start as null.
        /// </summary>
        public int Status { get; set; }
        public int TemporaryDays { get; set; }
        public Nullable<System.DateTime> TemporaryDateFrom { get; set; }
        public Nullable<System.DateTime> TemporaryDateTo { get; set; }
        public int TemporaryCount { get; set; }
        public Nullable<int> TemporaryChangeBy { get; set; }
    }

    /// <summary>
    /// Adds no members; every operation comes from RepositoryBase.
    /// </summary>
    public class CustomerPOSLicenseDAL : RepositoryBase<EinvoinceEntities, CustomerPOSLicense>, ICustomerPOSLicenseDAL
    {
        public CustomerPOSLicenseDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ICustomerPOSLicenseDAL : IRepositoryBase<CustomerPOSLicense>
    {
    }
}
