/*
 * Repository for DelegateDeclaration over EinvoinceEntities. The class and its interface add
 * nothing to the generic base types.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class DelegateDeclarationDAL : RepositoryBase<EinvoinceEntities, DelegateDeclaration>, IDelegateDeclarationDAL
    {
        public DelegateDeclarationDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IDelegateDeclarationDAL : IRepositoryBase<DelegateDeclaration>
    {
    }
}
