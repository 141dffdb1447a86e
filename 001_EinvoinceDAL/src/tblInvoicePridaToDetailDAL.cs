using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;
using System.Data.Objects;

namespace Einvoince.DAL
{
    /// <summary>
    /// Repository for the per-line customer-specific extension; behaviour comes from
    /// RepositoryBase.
    /// </summary>
    public class tblInvoicePridaToDetailDAL :  RepositoryBase<EinvoinceEntities,tblInvoicePridaToDetail>, ItblInvoicePridaToDetailDAL
    {
        public tblInvoicePridaToDetailDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory)
        {
        }
    }
}
