/*
 * Repository for ThirdParty on the EinvoinceEntities context; it adds nothing to RepositoryBase,
 * and IThirdPartyDAL gives callers an interface to depend on.
 */
using System.Data.Entity;
using System.Data.SqlClient;
using Einvoince.DAL.Infrastructure;
using System.Linq.Expressions;
namespace Einvoince.DAL
{
    public class ThirdPartyDAL : RepositoryBase<EinvoinceEntities, ThirdParty>, IThirdPartyDAL
    {
        public ThirdPartyDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

    public interface IThirdPartyDAL : IRepositoryBase<ThirdParty>
    {
    }
}
