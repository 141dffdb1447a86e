using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    /// <summary>
    /// Interface for the <see cref="PersonIncomeTaxDeclarationCertificate"/> DAL.
    /// 
    /// </summary>
    public interface IPersonIncomeTaxDeclarationCertificateDAL : IRepositoryBase<PersonIncomeTaxDeclarationCertificate>
    {
    }

    /// <summary>
    /// Class representing the data access layer for the <see cref="PersonIncomeTaxDeclarationCertificate"/> class.
    /// 
    /// </summary>
    public class PersonIncomeTaxDeclarationCertificateDAL : RepositoryBase<EinvoinceEntities, PersonIncomeTaxDeclarationCertificate>, IPersonIncomeTaxDeclarationCertificateDAL
    {
        /// <summary>
        /// Certificates are keyed by declaration and certificate together, and this repository
        /// works on the shared context handed out by the factory.
        /// </summary>
        public PersonIncomeTaxDeclarationCertificateDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
