/*
 * Repository for InvoiceDraft headers. Its constructor passes the EinvoinceEntities factory to
 * RepositoryBase, and the interface adds nothing to IRepositoryBase.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class InvoiceDraftDAL : RepositoryBase<EinvoinceEntities, InvoiceDraft>, IInvoiceDraftDAL
    {
        public InvoiceDraftDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory) { }
    }
    public interface IInvoiceDraftDAL : IRepositoryBase<InvoiceDraft>
    {
    }
}
