/*
 * Repository for ExternalInvoice over EinvoinceEntities. Its constructor only forwards the
 * database factory.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class ExternalInvoiceDAL : RepositoryBase<EinvoinceEntities, ExternalInvoice>, IExternalInvoiceDAL
    {
        public ExternalInvoiceDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IExternalInvoiceDAL : IRepositoryBase<ExternalInvoice>
    {
    }
}
