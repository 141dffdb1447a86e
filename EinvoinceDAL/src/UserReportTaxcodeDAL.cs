/*
 * Repository for UserReportTaxcode over the EinvoinceEntities context; all behaviour comes from
 * RepositoryBase, reached through IUserReportTaxcodeDAL.
 */
using System.Data.Entity;
using System.Data.SqlClient;
using Einvoince.DAL.Infrastructure;
using System.Linq.Expressions;
namespace Einvoince.DAL
{
    public class UserReportTaxcodeDAL : RepositoryBase<EinvoinceEntities, UserReportTaxcode>, IUserReportTaxcodeDAL
    {
        public UserReportTaxcodeDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

    public interface IUserReportTaxcodeDAL : IRepositoryBase<UserReportTaxcode>
    {
    }
}
