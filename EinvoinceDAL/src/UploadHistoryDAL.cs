/*
 * Repository for UploadHistory records on the EinvoinceEntities context, relying entirely on
 * RepositoryBase; IUploadHistoryDAL exposes only IRepositoryBase members.
 */
using System.Data.Entity;
using System.Data.SqlClient;
using Einvoince.DAL.Infrastructure;
using System.Linq.Expressions;
namespace Einvoince.DAL
{
    public class UploadHistoryDAL : RepositoryBase<EinvoinceEntities, UploadHistory>, IUploadHistoryDAL
    {
        public UploadHistoryDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

    public interface IUploadHistoryDAL : IRepositoryBase<UploadHistory>
    {
    }
}
