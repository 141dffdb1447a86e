/*
 * Repository for tblLogHistory rows; construction just hands the database factory to
 * RepositoryBase, which provides all operations.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


 

    public interface ItblLogHistoryDAL : IRepositoryBase<tblLogHistory>
    {
    }

    public class tblLogHistoryDAL : RepositoryBase<EinvoinceEntities, tblLogHistory>, ItblLogHistoryDAL
    {
        public tblLogHistoryDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
