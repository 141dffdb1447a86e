/*
 * Repository for DeclarationPIT11Detail over EinvoinceEntities. It adds no members, and its
 * constructor only passes the database factory to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class DeclarationPIT11DetailDAL : RepositoryBase<EinvoinceEntities, DeclarationPIT11Detail>, IDeclarationPIT11DetailDAL
    {
        public DeclarationPIT11DetailDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IDeclarationPIT11DetailDAL : IRepositoryBase<DeclarationPIT11Detail>
    {
    }
}
