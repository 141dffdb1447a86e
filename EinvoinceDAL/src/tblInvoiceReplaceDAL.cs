/*
 * Exposes tblInvoiceReplace through the shared RepositoryBase over EinvoinceEntities, adding
 * nothing; callers can depend on ItblInvoiceReplaceDAL.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class tblInvoiceReplaceDAL :  RepositoryBase<EinvoinceEntities,tblInvoiceReplace>, ItblInvoiceReplaceDAL
    {
        public tblInvoiceReplaceDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory)
        {
        }
    }
    public interface ItblInvoiceReplaceDAL : IRepositoryBase<tblInvoiceReplace>
    {
    }
}
