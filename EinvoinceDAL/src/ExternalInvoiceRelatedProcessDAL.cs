/*
 * Repository for ExternalInvoiceRelatedProcess over EinvoinceEntities. Its constructor only hands
 * the database factory to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class ExternalInvoiceRelatedProcessDAL : RepositoryBase<EinvoinceEntities, ExternalInvoiceRelatedProcess>, IExternalInvoiceRelatedProcessDAL
    {
        public ExternalInvoiceRelatedProcessDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IExternalInvoiceRelatedProcessDAL : IRepositoryBase<ExternalInvoiceRelatedProcess>
    {
    }
}
