/*
 * Records a Code and a ConnectionString against a nullable CustomerId, with status and create and
 * modify audit fields, and exposes the rows through CustomerInvoiceResearchDAL over
 * RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
using System;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class CustomerInvoiceResearch
    {
        public string Code { get; set; }
        /// <summary>
        /// Nullable here, whereas CustomerResearch holds CustomerId as a non-nullable int.
        /// </summary>
        public Nullable<int> CustomerId { get; set; }
        public string ConnectionString { get; set; }
        /// <summary>
        /// Nullable, so null is distinct from 0.
        /// </summary>
        public Nullable<int> Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    }
	  
	public class CustomerInvoiceResearchDAL : RepositoryBase<EinvoinceEntities, CustomerInvoiceResearch>, ICustomerInvoiceResearchDAL
    {
        public CustomerInvoiceResearchDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ICustomerInvoiceResearchDAL : IRepositoryBase<CustomerInvoiceResearch>
    {
    }
}
