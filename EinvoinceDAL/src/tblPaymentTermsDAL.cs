/*
 * Repository for tblPaymentTerms rows; the empty interface and class forward everything to
 * RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblPaymentTermsDAL : IRepositoryBase<tblPaymentTerms>
    {
    }

    public class tblPaymentTermsDAL : RepositoryBase<EinvoinceEntities, tblPaymentTerms>, ItblPaymentTermsDAL
    {
        public tblPaymentTermsDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
