/*
 * Repository for PaymentIncoming rows. This part declares only a constructor that forwards the
 * EinvoinceEntities factory to RepositoryBase.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class PaymentIncomingDAL : RepositoryBase<EinvoinceEntities, PaymentIncoming>, IPaymentIncomingDAL
    {
        public PaymentIncomingDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IPaymentIncomingDAL : IRepositoryBase<PaymentIncoming>
    {
    }
}
