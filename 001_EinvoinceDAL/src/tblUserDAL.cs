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
    public class tblUserDAL : RepositoryBase<EinvoinceEntities, tblUser>, ItblUserDAL
    {
        /// <summary>
        /// The factory is handed to RepositoryBase, which gets the shared EinvoinceEntities context
        /// from it.
        /// </summary>
        public tblUserDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

}
