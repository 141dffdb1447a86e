/*
 * Repository for InvoiceMessage rows. This part only forwards the EinvoinceEntities factory to
 * RepositoryBase, which supplies the data access.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class InvoiceMessageDAL : RepositoryBase<EinvoinceEntities, InvoiceMessage>, IInvoiceMessageDAL
    {
        public InvoiceMessageDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory) { }
    }
    public interface IInvoiceMessageDAL : IRepositoryBase<InvoiceMessage>
    {
    }
}
