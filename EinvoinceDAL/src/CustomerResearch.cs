/*
 * Records a Code and a ConnectionString for a customer under an int ID, with nullable status and
 * audit fields, and exposes them through CustomerResearchDAL over RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
using System;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class CustomerResearch
    {
        public int ID { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Non-nullable, so an unset instance reads 0 rather than null.
        /// </summary>
        public int CustomerId { get; set; }
        public string ConnectionString { get; set; }
        /// <summary>
        /// Nullable, unlike CustomerId.
        /// </summary>
        public Nullable<int> Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    }
	  
	public class CustomerResearchDAL : RepositoryBase<EinvoinceEntities, CustomerResearch>, ICustomerResearchDAL
    {
        public CustomerResearchDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ICustomerResearchDAL : IRepositoryBase<CustomerResearch>
    {
    }
}
