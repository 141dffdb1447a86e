/*
 * Repository for tblUserGroup on the EinvoinceEntities context; like the other DAL classes, it
 * only forwards the factory to RepositoryBase.
 */
using System.Data.Entity;
using System.Data.SqlClient;
using Einvoince.DAL.Infrastructure;
using System.Linq.Expressions;
namespace Einvoince.DAL
{
    public class tblUserGroupDAL : RepositoryBase<EinvoinceEntities, tblUserGroup>, ItblUserGroupDAL
    {
        public tblUserGroupDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

    public interface ItblUserGroupDAL : IRepositoryBase<tblUserGroup>
    {
    }
}
