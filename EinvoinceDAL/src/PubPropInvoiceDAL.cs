/*
 * PubPropInvoice repository that takes all its operations from RepositoryBase; the constructor
 * only forwards the factory, and the interface adds no members.
 */
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;
using System.Linq.Expressions;

namespace Einvoince.DAL
{
    public class PubPropInvoiceDAL : RepositoryBase<EinvoinceEntities, PubPropInvoice>, IPubPropInvoiceDAL
    {
        public PubPropInvoiceDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IPubPropInvoiceDAL : IRepositoryBase<PubPropInvoice>
    {
    }
}
