/*
 * Exposes tblInvoiceDeleted through the shared RepositoryBase over EinvoinceEntities and adds no
 * members of its own; ItblInvoiceDeletedDAL lets callers depend on the interface.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class tblInvoiceDeletedDAL :  RepositoryBase<EinvoinceEntities,tblInvoiceDeleted>, ItblInvoiceDeletedDAL
    {
        public tblInvoiceDeletedDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory)
        {
        }
    }
    public interface ItblInvoiceDeletedDAL : IRepositoryBase<tblInvoiceDeleted>
    {
    }
}
