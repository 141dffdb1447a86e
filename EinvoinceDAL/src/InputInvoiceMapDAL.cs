/*
 * Repository for InputInvoiceMap over EinvoinceEntities. Its constructor only hands over the
 * database factory.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class InputInvoiceMapDAL : RepositoryBase<EinvoinceEntities, InputInvoiceMap>, IInputInvoiceMapDAL
    {
        public InputInvoiceMapDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IInputInvoiceMapDAL : IRepositoryBase<InputInvoiceMap>
    {
    }
}
