/*
 * Repository for PaymentMethod rows. The constructor passes the EinvoinceEntities factory to
 * RepositoryBase, and the interface adds no members.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class PaymentMethodDAL : RepositoryBase<EinvoinceEntities, PaymentMethod>, IPaymentMethodDAL
    {
        public PaymentMethodDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IPaymentMethodDAL : IRepositoryBase<PaymentMethod>
    {
    }
}
