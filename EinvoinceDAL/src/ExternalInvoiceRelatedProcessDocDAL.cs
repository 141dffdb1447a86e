/*
 * Repository for ExternalInvoiceRelatedProcessDoc over EinvoinceEntities. The class and its empty
 * interface add nothing to the generic base types.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class ExternalInvoiceRelatedProcessDocDAL : RepositoryBase<EinvoinceEntities, ExternalInvoiceRelatedProcessDoc>, IExternalInvoiceRelatedProcessDocDAL
    {
        public ExternalInvoiceRelatedProcessDocDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IExternalInvoiceRelatedProcessDocDAL : IRepositoryBase<ExternalInvoiceRelatedProcessDoc>
    {
    }
}
