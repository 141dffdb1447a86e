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
    /// Repository for UserReportTaxcode rows. It only passes the factory to RepositoryBase, which
    /// does all the work.
    /// </summary>
    public class UserReportTaxcodeDAL : RepositoryBase<EinvoinceEntities, UserReportTaxcode>, IUserReportTaxcodeDAL
    {
        public UserReportTaxcodeDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

}
