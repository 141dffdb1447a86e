/*
 * Models a DeclarationPersonalIncomeTax row for a customer: string fields, a nullable NLap date, a
 * run of nullable int flags, Status and StatusDK, an XML string and audit columns. Its constructor
 * seeds the PersonIncomeTaxDeclarationCertificate collection, and DeclarationPersonalIncomeTaxDAL
 * exposes the entity through RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
using System;
using System.Data.Entity;
using System.Collections.Generic;
namespace Einvoince.DAL
{
    public class DeclarationPersonalIncomeTax
    {
        /// <summary>
        /// Seeds the certificate collection with an empty HashSet so a new declaration accepts
        /// items without a null check.
        /// </summary>
        public DeclarationPersonalIncomeTax()
        {
            this.PersonIncomeTaxDeclarationCertificate = new HashSet<PersonIncomeTaxDeclarationCertificate>();
        }
    
        public int Id { get; set; }
        public int CustomerId { get; set; }
        public string DeclarationNo { get; set; }
        public string MSo { get; set; }
        public string Ten { get; set; }
        /// <summary>
        /// Unlike Declaration, HThuc and NLap here are nullable, so a new instance holds null
        /// instead of 0 or DateTime.MinValue.
        /// </summary>
        public Nullable<int> HThuc { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        public string CQTQLy { get; set; }
        public string MCQTQLy { get; set; }
        public string NLHe { get; set; }
        public string DCLHe { get; set; }
        public string DCTDTu { get; set; }
        public string DTLHe { get; set; }
        public string CCu { get; set; }
        public string DDanh { get; set; }
        public Nullable<System.DateTime> NLap { get; set; }
        /// <summary>
        /// TCCNPHanh through TCCCDVu are nullable ints, so null is distinct from 0 for each of
        /// them.
        /// </summary>
        public Nullable<int> TCCNPHanh { get; set; }
        public Nullable<int> TPHanh { get; set; }
        public Nullable<int> TQTCCCap { get; set; }
        public Nullable<int> CTTDTu { get; set; }
        public Nullable<int> CDVCong { get; set; }
        public Nullable<int> HTUDTToan { get; set; }
        public Nullable<int> TCCCDVu { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> StatusDK { get; set; }
        public string MTLoi { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        /// <summary>
        /// Uses UpdateDate alongside ModifiedBy, where Declaration pairs ModifiedBy with
        /// ModifiedDate.
        /// </summary>
        public Nullable<System.DateTime> UpdateDate { get; set; }
        public Nullable<System.DateTime> DateStatusDK { get; set; }
        public string XML { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
    
        /// <summary>
        /// Virtual so Entity Framework can override it in a proxy.
        /// </summary>
        public virtual ICollection<PersonIncomeTaxDeclarationCertificate> PersonIncomeTaxDeclarationCertificate { get; set; }
    }
	
	public class DeclarationPersonalIncomeTaxDAL : RepositoryBase<EinvoinceEntities, DeclarationPersonalIncomeTax>, IDeclarationPersonalIncomeTaxDAL
    {
        public DeclarationPersonalIncomeTaxDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IDeclarationPersonalIncomeTaxDAL : IRepositoryBase<DeclarationPersonalIncomeTax>
    {
    }
}
