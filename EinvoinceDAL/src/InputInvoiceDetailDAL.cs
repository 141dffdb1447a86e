/*
 * Repository for InputInvoiceDetail over EinvoinceEntities. It adds no members to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class InputInvoiceDetailDAL : RepositoryBase<EinvoinceEntities, InputInvoiceDetail>, IInputInvoiceDetailDAL
    {
        public InputInvoiceDetailDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IInputInvoiceDetailDAL : IRepositoryBase<InputInvoiceDetail>
    {
    }
}
