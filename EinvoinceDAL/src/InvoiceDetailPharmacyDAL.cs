/*
 * Repository for InvoiceDetailPharmacy rows. The constructor hands the EinvoinceEntities factory
 * to RepositoryBase for data access, and the interface adds nothing to IRepositoryBase.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class InvoiceDetailPharmacyDAL : RepositoryBase<EinvoinceEntities, InvoiceDetailPharmacy>, IInvoiceDetailPharmacyDAL
    {
        public InvoiceDetailPharmacyDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory) { }
    }
    public interface IInvoiceDetailPharmacyDAL : IRepositoryBase<InvoiceDetailPharmacy>
    {
    }
}
