/*
 * Models one Declaration400Invoice line with invoice fields, buyer fields, money and tax amounts,
 * further reference fields and a per-line status, and exposes it through Declaration400InvoiceDAL
 * over RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
using System;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class Declaration400Invoice
    {
        public int ID { get; set; }
        /// <summary>
        /// Both ParentID and Declaration400Id are non-nullable ints, each reading 0 on an unset
        /// line.
        /// </summary>
        public int ParentID { get; set; }
        public int Declaration400Id { get; set; }
        /// <summary>
        /// Non-nullable long, unlike the nullable InvoiceID in Declaration300Detail.
        /// </summary>
        public long InvoiceID { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public int? InvoiceNumber { get; set; }
        public Nullable<System.DateTime> InvoiceDate { get; set; }
        public string BuyerCompanyName { get; set; }
        public string BuyerTaxcode { get; set; }
        /// <summary>
        /// All amounts are nullable decimals, so sums over lines must skip or default null; Tax is
        /// a nullable int.
        /// </summary>
        public decimal? TotalMoneyNoTax { get; set; }
        public int? Tax { get; set; }
        public decimal? AmountTax { get; set; }
        public decimal? TotalMoney { get; set; }
        /// <summary>
        /// TThai is non-nullable and reads 0 when unset, while Status is nullable.
        /// </summary>
        public int TThai { get; set; }
        public int? LHDCLQuan { get; set; }
        public string KHMSHDCLQuan { get; set; }
        public string KHHDCLQuan { get; set; }
        public int? SHDCLQuan { get; set; }
        public string LKDLDChinh { get; set; }
        public string KDLDChinh { get; set; }
        public string STBao { get; set; }
        public Nullable<System.DateTime> NTBao { get; set; }
        public string GChu { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<System.DateTime> DateStatus { get; set; }
        public string MTLoi { get; set; }
        public string HDXLy { get; set; }
        public Nullable<int> Type { get; set; }
        /// <summary>
        /// Nullable; null is distinct from any rate.
        /// </summary>
        public Nullable<decimal> ExchangeRate { get; set; }

        public virtual Declaration400 Declaration400 { get; set; }
    }

	public class Declaration400InvoiceDAL : RepositoryBase<EinvoinceEntities, Declaration400Invoice>, IDeclaration400InvoiceDAL
	{
		public Declaration400InvoiceDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
			: base(databaseFactory)
		{
		}
	}
    public interface IDeclaration400InvoiceDAL : IRepositoryBase<Declaration400Invoice>
    {
    }
}
