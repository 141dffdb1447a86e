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
    /// Repository for UploadHistory rows. It only passes the factory to RepositoryBase.
    /// </summary>
    public class UploadHistoryDAL : RepositoryBase<EinvoinceEntities, UploadHistory>, IUploadHistoryDAL
    {
        public UploadHistoryDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

}
