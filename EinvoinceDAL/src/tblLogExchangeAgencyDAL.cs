/*
 * Repository for tblLogExchangeAgency rows; the interface and class only bind the entity and
 * context types to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblLogExchangeAgencyDAL : IRepositoryBase<tblLogExchangeAgency>
    {
    }

    public class tblLogExchangeAgencyDAL : RepositoryBase<EinvoinceEntities, tblLogExchangeAgency>, ItblLogExchangeAgencyDAL
    {
        public tblLogExchangeAgencyDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
