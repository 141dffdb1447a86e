/*
 * Repository for InputInvoice over EinvoinceEntities. Its constructor only forwards the database
 * factory.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class InputInvoiceDAL : RepositoryBase<EinvoinceEntities, InputInvoice>, IInputInvoiceDAL
    {
        public InputInvoiceDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IInputInvoiceDAL : IRepositoryBase<InputInvoice>
    {
    }
}
