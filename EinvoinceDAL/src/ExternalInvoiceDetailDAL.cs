/*
 * Repository for ExternalInvoiceDetail over EinvoinceEntities. It adds no members to
 * RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class ExternalInvoiceDetailDAL : RepositoryBase<EinvoinceEntities, ExternalInvoiceDetail>, IExternalInvoiceDetailDAL
    {
        public ExternalInvoiceDetailDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IExternalInvoiceDetailDAL : IRepositoryBase<ExternalInvoiceDetail>
    {
    }
}
