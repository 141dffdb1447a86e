/*
 * Repository for InvoiceDetailDraft rows over the EinvoinceEntities context. This part adds only a
 * constructor that passes the context factory to RepositoryBase.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class InvoiceDetailDraftDAL : RepositoryBase<EinvoinceEntities, InvoiceDetailDraft>, IInvoiceDetailDraftDAL
    {
        public InvoiceDetailDraftDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory) { }
    }
    public interface IInvoiceDetailDraftDAL : IRepositoryBase<InvoiceDetailDraft>
    {
    }
}
