/*
 * Repository for InvoiceTaxFeeDraft rows. This part declares only a constructor that hands the
 * EinvoinceEntities factory to RepositoryBase.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class InvoiceTaxFeeDraftDAL : RepositoryBase<EinvoinceEntities, InvoiceTaxFeeDraft>, IInvoiceTaxFeeDraftDAL
    {
        public InvoiceTaxFeeDraftDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory) { }
    }
    public interface IInvoiceTaxFeeDraftDAL : IRepositoryBase<InvoiceTaxFeeDraft>
    {
    }
}
