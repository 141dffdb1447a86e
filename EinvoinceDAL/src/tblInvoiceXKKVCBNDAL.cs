/*
 * Gives tblInvoiceXKKVCBN the shared RepositoryBase operations over EinvoinceEntities with nothing
 * added; callers can depend on ItblInvoiceXKKVCBNDAL.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class tblInvoiceXKKVCBNDAL :  RepositoryBase<EinvoinceEntities,tblInvoiceXKKVCBN>, ItblInvoiceXKKVCBNDAL
    {
        public tblInvoiceXKKVCBNDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory)
        {
        }
    }
    public interface ItblInvoiceXKKVCBNDAL : IRepositoryBase<tblInvoiceXKKVCBN>
    {
    }
}
