/*
 * Exposes tblInvoiceMost through the shared RepositoryBase over EinvoinceEntities with no added
 * members; callers can depend on ItblInvoiceMostDAL.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class tblInvoiceMostDAL :  RepositoryBase<EinvoinceEntities,tblInvoiceMost>, ItblInvoiceMostDAL
    {
        public tblInvoiceMostDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory)
        {
        }
    }
    public interface ItblInvoiceMostDAL : IRepositoryBase<tblInvoiceMost>
    {
    }
}
