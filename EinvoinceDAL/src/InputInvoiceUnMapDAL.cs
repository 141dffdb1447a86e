/*
 * Repository for InputInvoiceUnMap over EinvoinceEntities. Its constructor only forwards the
 * database factory.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class InputInvoiceUnMapDAL : RepositoryBase<EinvoinceEntities, InputInvoiceUnMap>, IInputInvoiceUnMapDAL
    {
        public InputInvoiceUnMapDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IInputInvoiceUnMapDAL : IRepositoryBase<InputInvoiceUnMap>
    {
    }
}
