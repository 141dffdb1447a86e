/*
 * Gives tblInvoiceDetailXKKVCBN the shared RepositoryBase operations over EinvoinceEntities with
 * nothing added; callers can depend on ItblInvoiceDetailXKKVCBNDAL instead of the class.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class tblInvoiceDetailXKKVCBNDAL :  RepositoryBase<EinvoinceEntities,tblInvoiceDetailXKKVCBN>, ItblInvoiceDetailXKKVCBNDAL
    {
        public tblInvoiceDetailXKKVCBNDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory)
        {
        }
    }
    public interface ItblInvoiceDetailXKKVCBNDAL : IRepositoryBase<tblInvoiceDetailXKKVCBN>
    {
    }
}
