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
    /// Repository for tblSignCer rows. It only passes the factory to RepositoryBase, so all data
    /// operations are inherited from the base class.
    /// </summary>
    public class tblSignCerDAL : RepositoryBase<EinvoinceEntities, tblSignCer>, ItblSignCerDAL
    {
        public tblSignCerDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

}
