/*
 * Repository for tblSignCer over the EinvoinceEntities context, built the same way as
 * tblSignCerAgencyDAL: a base constructor call and an empty interface.
 */
using System.Data.Entity;
using System.Data.SqlClient;
using Einvoince.DAL.Infrastructure;
using System.Linq.Expressions;
namespace Einvoince.DAL
{
    public class tblSignCerDAL : RepositoryBase<EinvoinceEntities, tblSignCer>, ItblSignCerDAL
    {
        public tblSignCerDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

    public interface ItblSignCerDAL : IRepositoryBase<tblSignCer>
    {
    }
}
