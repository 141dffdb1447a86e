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
    /// Repository for tblUserGroup rows. All operations come from RepositoryBase through the given
    /// factory.
    /// </summary>
    public class tblUserGroupDAL : RepositoryBase<EinvoinceEntities, tblUserGroup>, ItblUserGroupDAL
    {
        public tblUserGroupDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

}
