/*
 * Repository for InvoiceTaxFee rows. Its constructor forwards the EinvoinceEntities factory to
 * RepositoryBase, and the interface adds nothing.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class InvoiceTaxFeeDAL : RepositoryBase<EinvoinceEntities, InvoiceTaxFee>, IInvoiceTaxFeeDAL
    {
        public InvoiceTaxFeeDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory) { }
    }
    public interface IInvoiceTaxFeeDAL : IRepositoryBase<InvoiceTaxFee>
    {
    }
}
