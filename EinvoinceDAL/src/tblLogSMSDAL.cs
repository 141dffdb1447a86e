/*
 * Repository for tblLogSMS rows, with all behaviour inherited from RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblLogSMSDAL : IRepositoryBase<tblLogSMS>
    {
    }

    public class tblLogSMSDAL : RepositoryBase<EinvoinceEntities, tblLogSMS>, ItblLogSMSDAL
    {
        public tblLogSMSDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
