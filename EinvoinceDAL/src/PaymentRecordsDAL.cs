/*
 * Repository for PaymentRecords rows. Its constructor hands the EinvoinceEntities factory to
 * RepositoryBase, and the interface adds nothing.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class PaymentRecordsDAL : RepositoryBase<EinvoinceEntities, PaymentRecords>, IPaymentRecordsDAL
    {
        public PaymentRecordsDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IPaymentRecordsDAL : IRepositoryBase<PaymentRecords>
    {
    }
}
