/*
 * Wraps tblInvoicePridaToDetail in the shared RepositoryBase over EinvoinceEntities with no extra
 * members; ItblInvoicePridaToDetailDAL is the interface for injection.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class tblInvoicePridaToDetailDAL :  RepositoryBase<EinvoinceEntities,tblInvoicePridaToDetail>, ItblInvoicePridaToDetailDAL
    {
        public tblInvoicePridaToDetailDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory)
        {
        }
    }
    public interface ItblInvoicePridaToDetailDAL : IRepositoryBase<tblInvoicePridaToDetail>
    {
    }
}
