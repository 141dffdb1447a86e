/*
 * Repository for tblPages rows; all behaviour is inherited from RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblPagesDAL : IRepositoryBase<tblPages>
    {
    }

    public class tblPagesDAL : RepositoryBase<EinvoinceEntities, tblPages>, ItblPagesDAL
    {
        public tblPagesDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
