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
    /// Repository for tblUserPermision rows. Only the factory is passed on, and RepositoryBase does
    /// the work.
    /// </summary>
    public class tblUserPermisionDAL : RepositoryBase<EinvoinceEntities, tblUserPermision>, ItblUserPermisionDAL
    {
        public tblUserPermisionDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

}
