/*
 * Repository for tblSignCerAgency over the EinvoinceEntities context; the class and its interface
 * add nothing to RepositoryBase and IRepositoryBase.
 */
using System.Data.Entity;
using System.Data.SqlClient;
using Einvoince.DAL.Infrastructure;
using System.Linq.Expressions;
namespace Einvoince.DAL
{
    public class tblSignCerAgencyDAL : RepositoryBase<EinvoinceEntities, tblSignCerAgency>, ItblSignCerAgencyDAL
    {
        public tblSignCerAgencyDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

    public interface ItblSignCerAgencyDAL : IRepositoryBase<tblSignCerAgency>
    {
    }
}
