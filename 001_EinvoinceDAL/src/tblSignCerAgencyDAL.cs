using System.Data.Entity;
using System.Data.SqlClient;
using Einvoince.DAL.DTO.EinvoinceEntitiesSys;
using Einvoince.DAL.Infrastructure;
using Einvoince.DAL.Repositories;
using System.Linq.Expressions;
using Einvoince.DAL.DTO.Store;
using Ins.Libs.Utils;
using Einvoince.DAL.Utils;
namespace Einvoince.DAL
{
    /// <summary>
    /// Repository for tblSignCerAgency rows. It only passes the factory to RepositoryBase, so every
    /// query and write comes from the base class.
    /// </summary>
    public class tblSignCerAgencyDAL : RepositoryBase<EinvoinceEntities, tblSignCerAgency>, ItblSignCerAgencyDAL
    {
        public tblSignCerAgencyDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

}
