/*
 * Repository for tblLogLogin rows; both types simply specialise RepositoryBase for this entity and
 * context.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblLogLoginDAL : IRepositoryBase<tblLogLogin>
    {
    }

    public class tblLogLoginDAL : RepositoryBase<EinvoinceEntities, tblLogLogin>, ItblLogLoginDAL
    {
        public tblLogLoginDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
