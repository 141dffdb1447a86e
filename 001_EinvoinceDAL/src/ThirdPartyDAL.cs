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
    /// Repository for ThirdParty rows. All work is done by RepositoryBase using the context from
    /// the factory.
    /// </summary>
    public class ThirdPartyDAL : RepositoryBase<EinvoinceEntities, ThirdParty>, IThirdPartyDAL
    {
        public ThirdPartyDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

}
