/*
 * Repository for InvoiceSampleHistory rows. The constructor passes the EinvoinceEntities factory
 * to RepositoryBase, and the interface declares nothing beyond IRepositoryBase.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class InvoiceSampleHistoryDAL : RepositoryBase<EinvoinceEntities, InvoiceSampleHistory>, IInvoiceSampleHistoryDAL
    {
        public InvoiceSampleHistoryDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IInvoiceSampleHistoryDAL : IRepositoryBase<InvoiceSampleHistory>
    {
    }
}
