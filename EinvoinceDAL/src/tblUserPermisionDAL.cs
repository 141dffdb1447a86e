/*
 * Repository for tblUserPermision on the EinvoinceEntities context; the interface keeps the
 * entity's spelling, ItblUserPermisionDAL, and callers must match it.
 */
using System.Data.Entity;
using System.Data.SqlClient;
using Einvoince.DAL.Infrastructure;
using System.Linq.Expressions;
namespace Einvoince.DAL
{
    public class tblUserPermisionDAL : RepositoryBase<EinvoinceEntities, tblUserPermision>, ItblUserPermisionDAL
    {
        public tblUserPermisionDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

    public interface ItblUserPermisionDAL : IRepositoryBase<tblUserPermision>
    {
    }
}
