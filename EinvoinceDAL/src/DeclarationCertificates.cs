/*
 * Links a Declaration to a tblSignCer by DeclarationId and CertificateId with a Status and Date,
 * and exposes the links through DeclarationCertificatesDAL over RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
using System;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class DeclarationCertificates
    {
        /// <summary>
        /// Has no Id property of its own, unlike the other entities here.
        /// </summary>
        public int DeclarationId { get; set; }
        public long CertificateId { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Non-nullable, so an unset row holds DateTime.MinValue.
        /// </summary>
        public System.DateTime Date { get; set; }
    
        public virtual Declaration Declaration { get; set; }
        public virtual tblSignCer tblSignCer { get; set; }
    }

	public class DeclarationCertificatesDAL : RepositoryBase<EinvoinceEntities, DeclarationCertificates>, IDeclarationCertificatesDAL
    {
        public DeclarationCertificatesDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IDeclarationCertificatesDAL : IRepositoryBase<DeclarationCertificates>
    {
    }
}
