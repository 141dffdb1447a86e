/*
 * Models one Declaration400Product line with a Number value, money and tax amounts, reference
 * fields and a per-line status, and exposes it through Declaration400ProductDAL over
 * RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
using System;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class Declaration400Product
    {
        public int ID { get; set; }
        public int Declaration400Id { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Number is a nullable double while the amounts are nullable decimals, so mixing them in
        /// arithmetic needs an explicit conversion.
        /// </summary>
        public Nullable<double> Number { get; set; }
        public decimal? TotalMoney { get; set; }
        public int? Tax { get; set; }
        public decimal? AmountTax { get; set; }
        public decimal? TotalMoneyAfterTax { get; set; }
        public string LKDLDChinh { get; set; }
        public string KDLDChinh { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<System.DateTime> DateStatus { get; set; }
        public string MTLoi { get; set; }
        public string HDXLy { get; set; }
        /// <summary>
        /// A string here, whereas Declaration400Invoice holds InvoiceID as a long, so matching them
        /// needs a conversion.
        /// </summary>
        public string InvoiceId { get; set; }

        public virtual Declaration400 Declaration400 { get; set; }
    }

	public class Declaration400ProductDAL : RepositoryBase<EinvoinceEntities, Declaration400Product>, IDeclaration400ProductDAL
	{
		public Declaration400ProductDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
			: base(databaseFactory)
		{
		}
	}
    public interface IDeclaration400ProductDAL : IRepositoryBase<Declaration400Product>
    {
    }
}
