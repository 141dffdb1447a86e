/*
 * Declares the tblEContractAgent record and its repository over EinvoinceEntities. The record
 * repeats the company, representative and contact details found on tblEContract and refers back to
 * it only through EContractId. The repository forwards the database factory to RepositoryBase and
 * defines nothing else.
 */
using System;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public class tblEContractAgent
    {
        public int Id { get; set; }
        public string ContactNumber { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public string CompanyName { get; set; }
        public string Taxcode { get; set; }
        public string CompanyAdd { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string AccBank { get; set; }
        public string Bank { get; set; }
        public string Represent { get; set; }
        public string Position { get; set; }
        public string RepresentId { get; set; }
        public Nullable<System.DateTime> RepresentIdDate { get; set; }
        public string RepresentPlace { get; set; }
        public string ContactName { get; set; }
        public string ContactId { get; set; }
        public string ContactMobile { get; set; }
        public string FileUrl { get; set; }
        /// <summary>
        /// Apart from Id, Status is the only non-nullable int, so an unset status reads 0, while
        /// SignDate and ApprovalDate stay null until assigned.
        /// </summary>
        public int Status { get; set; }
        public Nullable<System.DateTime> SignDate { get; set; }
        public Nullable<System.DateTime> ApprovalDate { get; set; }
        /// <summary>
        /// EContractId links to an electronic contract by id alone; no navigation property exists
        /// here, so loading that contract takes a separate lookup by this value.
        /// </summary>
        public Nullable<int> EContractId { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }

    }

    public class tblEContractAgentDAL : RepositoryBase<EinvoinceEntities, tblEContractAgent>, ItblEContractAgentDAL
    {
        public tblEContractAgentDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ItblEContractAgentDAL : IRepositoryBase<tblEContractAgent>
    {
    }
}
