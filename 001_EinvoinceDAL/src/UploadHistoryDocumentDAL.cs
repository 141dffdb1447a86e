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
    /// Repository for UploadHistoryDocument rows. All operations are inherited from RepositoryBase.
    /// </summary>
    public class UploadHistoryDocumentDAL : RepositoryBase<EinvoinceEntities, UploadHistoryDocument>, IUploadHistoryDocumentDAL
    {
        public UploadHistoryDocumentDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

}
