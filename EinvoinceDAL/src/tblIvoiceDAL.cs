/*
 * Gives tblIvoice the shared RepositoryBase operations over EinvoinceEntities with no extra
 * members; callers can depend on ItblIvoiceDAL.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class tblIvoiceDAL :  RepositoryBase<EinvoinceEntities,tblIvoice>, ItblIvoiceDAL
    {
        public tblIvoiceDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory)
        {
        }
    }
    public interface ItblIvoiceDAL : IRepositoryBase<tblIvoice>
    {
    }
}
