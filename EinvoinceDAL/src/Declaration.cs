/*
 * Models a Declaration row for a customer: many string fields, an NLap date, a run of int flags,
 * an XML string, StatusDK fields and audit columns. Its constructor seeds the
 * DeclarationCertificates and DelegateDeclaration collections, and DeclarationDAL exposes the
 * entity through RepositoryBase without adding members.
 */
using System;
using System.Collections.Generic;
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class Declaration
    {
        /// <summary>
        /// Seeds both navigation collections with empty HashSets so code can add items to a new
        /// Declaration without null checks.
        /// </summary>
        public Declaration()
        {
            this.DeclarationCertificates = new HashSet<DeclarationCertificates>();
            this.DelegateDeclaration = new HashSet<DelegateDeclaration>();
        }
    
        public int Id { get; set; }
        public int CustomerId { get; set; }
        public int Status { get; set; }
        public string MSo { get; set; }
        public string Ten { get; set; }
        public int HThuc { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        public string CQTQLy { get; set; }
        public string MCQTQLy { get; set; }
        public string NLHe { get; set; }
        public string DCLHe { get; set; }
        public string DCTDTu { get; set; }
        public string DTLHe { get; set; }
        public string DDanh { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so an unset instance holds DateTime.MinValue rather than null.
        /// </summary>
        public System.DateTime NLap { get; set; }
        /// <summary>
        /// CMa through CTu are non-nullable ints, so each reads 0 on a new instance; only LDKUNhiem
        /// in this group is nullable.
        /// </summary>
        public int CMa { get; set; }
        public int KCMa { get; set; }
        public int NNTDBKKhan { get; set; }
        public int NNTKTDNUBND { get; set; }
        public int CDLTTDCQT { get; set; }
        public int CDLQTCTN { get; set; }
        public int CDDu { get; set; }
        public int CBTHop { get; set; }
        public int HDGTGT { get; set; }
        public int HDBHang { get; set; }
        public int HDBTSCong { get; set; }
        public int HDBHDTQGia { get; set; }
        public int HDKhac { get; set; }
        public int CTu { get; set; }
        public Nullable<int> LDKUNhiem { get; set; }
        public string XML { get; set; }
        public string DeclarationNo { get; set; }
        /// <summary>
        /// Status is required while StatusDK and DateStatusDK are nullable, so a record can exist
        /// with no StatusDK value yet.
        /// </summary>
        public Nullable<int> StatusDK { get; set; }
        public Nullable<System.DateTime> DateStatusDK { get; set; }
        public string MTLoi { get; set; }
        public Nullable<int> CMTMTTien { get; set; }
        public string MCCQT { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        /// <summary>
        /// Virtual collections let Entity Framework substitute lazy-loading proxies when the
        /// context allows it.
        /// </summary>
        public virtual ICollection<DeclarationCertificates> DeclarationCertificates { get; set; }
        public virtual ICollection<DelegateDeclaration> DelegateDeclaration { get; set; }
    }
	public class DeclarationDAL : RepositoryBase<EinvoinceEntities, Declaration>, IDeclarationDAL
    {
        public DeclarationDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IDeclarationDAL : IRepositoryBase<Declaration>
    {
    }
}
