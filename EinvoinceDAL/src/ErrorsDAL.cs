/*
 * Repository for Errors over EinvoinceEntities, adding nothing to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class ErrorsDAL : RepositoryBase<EinvoinceEntities, Errors>, IErrorsDAL
    {
        public ErrorsDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IErrorsDAL : IRepositoryBase<Errors>
    {
    }
}
