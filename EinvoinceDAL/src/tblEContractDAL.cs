/*
 * Declares tblEContract, the electronic contract record, and its repository. The entity stores the
 * counterparty's company, representative and contact details together with quantity, money,
 * package and signing dates. It navigates to one tblContractIncomeTax and to many PaymentRecords,
 * and tblContractIncomeTax points back to it. The repository class only forwards the database
 * factory to RepositoryBase, so all persistence comes from the generic base.
 */
using System;
using System.Collections.Generic;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public class tblEContract
    {
        /// <summary>
        /// PaymentRecords starts as an empty HashSet, so payments can be added to a new contract
        /// without a null check.
        /// </summary>
        public tblEContract()
        {
            this.PaymentRecords = new HashSet<PaymentRecords>();
        }
        public int Id { get; set; }
        public string ContactNumber { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public string CompanyName { get; set; }
        public string Taxcode { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string AccBank { get; set; }
        public string Bank { get; set; }
        public string Represent { get; set; }
        public string Position { get; set; }
        public Nullable<int> Quantum { get; set; }
        public Nullable<decimal> Moneys { get; set; }
        public Nullable<int> PackageId { get; set; }
        public string FileUrl { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// XmlContent and FileUrl are plain strings, and this class neither parses nor checks them.
        /// </summary>
        public string XmlContent { get; set; }
        public Nullable<System.DateTime> SignDate { get; set; }
        public Nullable<System.DateTime> ApprovalDate { get; set; }
        public string Symbol { get; set; }
        public string TemptCode { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<int> AgencyId { get; set; }
        public Nullable<System.DateTime> AgencySignDate { get; set; }
        public string types { get; set; }
        public string RepresentId { get; set; }
        public Nullable<System.DateTime> RepresentIdDate { get; set; }
        public string RepresentPlace { get; set; }
        public string CompanyAdd { get; set; }
        public string ContactName { get; set; }
        public string ContactMobile { get; set; }
        public string EContractCode { get; set; }

        public string ContactId { get; set; }
        public string RepPosition { get; set; }
        /// <summary>
        /// ContractType is a non-nullable int like Status, so both default to 0, while
        /// ContractParticipantsType is nullable.
        /// </summary>
        public int ContractType { get; set; }
        public string TransferId { get; set; }
        public Nullable<int> ContractParticipantsType { get; set; }
        /// <summary>
        /// This single-entity link is the counterpart of tblContractIncomeTax.tblEContract, so the
        /// two types refer to each other, whereas PaymentRecords is a one-to-many collection.
        /// </summary>
        public virtual tblContractIncomeTax tblContractIncomeTax { get; set; }
        public virtual ICollection<PaymentRecords> PaymentRecords { get; set; }
    }


    public class tblEContractDAL : RepositoryBase<EinvoinceEntities, tblEContract>, ItblEContractDAL
    {
        public tblEContractDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ItblEContractDAL : IRepositoryBase<tblEContract>
    {
    }
}
