/*
 * Repository for DelegateInvoice over EinvoinceEntities. Its constructor only hands the database
 * factory to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class DelegateInvoiceDAL : RepositoryBase<EinvoinceEntities, DelegateInvoice>, IDelegateInvoiceDAL
    {
        public DelegateInvoiceDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IDelegateInvoiceDAL : IRepositoryBase<DelegateInvoice>
    {
    }
}
