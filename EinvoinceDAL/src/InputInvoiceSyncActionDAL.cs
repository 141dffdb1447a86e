/*
 * Repository for InputInvoiceSyncAction over EinvoinceEntities. The class and interface add
 * nothing to the generic base types.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class InputInvoiceSyncActionDAL : RepositoryBase<EinvoinceEntities, InputInvoiceSyncAction>, IInputInvoiceSyncActionDAL
    {
        public InputInvoiceSyncActionDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IInputInvoiceSyncActionDAL : IRepositoryBase<InputInvoiceSyncAction>
    {
    }
}
