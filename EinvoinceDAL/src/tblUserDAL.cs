/*
 * Repository for tblUser on the EinvoinceEntities context; all of its members come from
 * RepositoryBase.
 */
using System.Data.Entity;
using System.Data.SqlClient;
using Einvoince.DAL.Infrastructure;
using System.Linq.Expressions;
namespace Einvoince.DAL
{
    public class tblUserDAL : RepositoryBase<EinvoinceEntities, tblUser>, ItblUserDAL
    {
        /// <summary>
        /// Given a DatabaseFactory&lt;T&gt;, repositories that share one factory instance get the
        /// same context from its Get().
        /// </summary>
        public tblUserDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }


    }

    public interface ItblUserDAL : IRepositoryBase<tblUser>
    {
    }
}
