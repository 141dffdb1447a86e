/*
 * Declares the tblContract record and its repository over EinvoinceEntities. The repository class
 * only passes the database factory to RepositoryBase, so all persistence for contracts comes from
 * the generic base. The record links to customers, packages and electronic contracts through plain
 * nullable ids rather than navigation properties.
 */
using System;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public class tblContract
    {
        public int Id { get; set; }
        public string ContactNumber { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public Nullable<int> AgencyId { get; set; } //Đại lý
        public Nullable<int> Quantum { get; set; }
        public Nullable<decimal> Moneys { get; set; }
        public Nullable<int> PackageId { get; set; }
        /// <summary>
        /// Status and ContractType are plain ints, so a new tblContract that never sets them holds
        /// 0 for both.
        /// </summary>
        public int Status { get; set; }
        public Nullable<int> IssuerBy { get; set; }
        public Nullable<System.DateTime> IssuerDate { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<int> EContractId { get; set; }
        public string Amountby { get; set; }
        public string EinvoiceCode { get; set; }
        public Nullable<System.DateTime> AmountDate { get; set; }

        public int ContractType { get; set; }
        public string Notes { get; set; }
        public Nullable<int> AllowShare { get; set; }
        /// <summary>
        /// QuantumRemain is stored separately from Quantum, and nothing in this class ties the two
        /// together, so any code that changes one has to set the other explicitly.
        /// </summary>
        public Nullable<int> QuantumRemain { get; set; }
    }


    public class tblContractDAL : RepositoryBase<EinvoinceEntities, tblContract>, ItblContractDAL
    {
        public tblContractDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ItblContractDAL : IRepositoryBase<tblContract>
    {
    }
}
