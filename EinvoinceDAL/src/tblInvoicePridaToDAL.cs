/*
 * Gives tblInvoicePridaTo the shared RepositoryBase operations over EinvoinceEntities, adding
 * nothing; callers can depend on ItblInvoicePridaToDAL.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class tblInvoicePridaToDAL :  RepositoryBase<EinvoinceEntities,tblInvoicePridaTo>, ItblInvoicePridaToDAL
    {
        public tblInvoicePridaToDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory)
        {
        }
    }
    public interface ItblInvoicePridaToDAL : IRepositoryBase<tblInvoicePridaTo>
    {
    }
}
