/*
 * Repository for tblNoticeissued rows; the class exists only to bind the entity and context to
 * RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblNoticeissuedDAL : IRepositoryBase<tblNoticeissued>
    {
    }

    public class tblNoticeissuedDAL : RepositoryBase<EinvoinceEntities, tblNoticeissued>, ItblNoticeissuedDAL
    {
        public tblNoticeissuedDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
