using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;
using System.Data.Objects;

namespace Einvoince.DAL
{
    /// <summary>
    /// Repository for detail-line extension rows; behaviour comes from RepositoryBase.
    /// </summary>
    public class tblInvoiceDetailXKKVCBNDAL :  RepositoryBase<EinvoinceEntities,tblInvoiceDetailXKKVCBN>, ItblInvoiceDetailXKKVCBNDAL
    {
        public tblInvoiceDetailXKKVCBNDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory)
        {
        }
    }
}
