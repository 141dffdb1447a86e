/*
 * Wraps tblInvoiceElectric in the shared RepositoryBase over EinvoinceEntities, adding nothing;
 * ItblInvoiceElectricDAL is the interface callers can inject.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class tblInvoiceElectricDAL :  RepositoryBase<EinvoinceEntities,tblInvoiceElectric>, ItblInvoiceElectricDAL
    {
        public tblInvoiceElectricDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory)
        {
        }
    }
    public interface ItblInvoiceElectricDAL : IRepositoryBase<tblInvoiceElectric>
    {
    }
}
