/*
 * Models a CustomerHSMLicense row per customer with audit fields, a licensed date range, contract
 * links and certificate details, and exposes it through CustomerHSMLicenseDAL, which inherits all
 * its behaviour from RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
using System;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class CustomerHSMLicense
    {
        public int Id { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        /// <summary>
        /// Both range bounds are nullable, so a row may have no start, no end or neither; date
        /// checks must handle null.
        /// </summary>
        public Nullable<System.DateTime> LicenseDateFrom { get; set; }
        public Nullable<System.DateTime> LicenseDateTo { get; set; }
        /// <summary>
        /// Non-nullable, so a new instance reads 0 until set.
        /// </summary>
        public int Status { get; set; }
        public Nullable<int> ContractId { get; set; }
        public Nullable<int> ContractIdAppliedFor { get; set; }
        public string Taxcode { get; set; }
        public Nullable<System.DateTime> IssuedDate { get; set; }
        public Nullable<System.DateTime> ExpireDate { get; set; }
        public string Certificate { get; set; }
        public string SerialNumber { get; set; }
        public string Access_token { get; set; }
    }
	 
	public class CustomerHSMLicenseDAL : RepositoryBase<EinvoinceEntities, CustomerHSMLicense>, ICustomerHSMLicenseDAL
    {
        public CustomerHSMLicenseDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ICustomerHSMLicenseDAL : IRepositoryBase<CustomerHSMLicense>
    {
    }
}
