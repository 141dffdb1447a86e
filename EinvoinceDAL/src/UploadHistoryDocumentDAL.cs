/*
 * Repository for UploadHistoryDocument on the EinvoinceEntities context. It is a separate class
 * from UploadHistoryDAL because the base is generic over the entity type, and neither class adds
 * members.
 */
using System.Data.Entity;
using System.Data.SqlClient;
using Einvoince.DAL.Infrastructure;
using System.Linq.Expressions;
namespace Einvoince.DAL
{
    public class UploadHistoryDocumentDAL : RepositoryBase<EinvoinceEntities, UploadHistoryDocument>, IUploadHistoryDocumentDAL
    {
        public UploadHistoryDocumentDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

    public interface IUploadHistoryDocumentDAL : IRepositoryBase<UploadHistoryDocument>
    {
    }
}
