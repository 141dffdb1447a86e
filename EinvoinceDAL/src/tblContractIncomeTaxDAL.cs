/*
 * Declares tblContractIncomeTax, which carries a customer id and a virtual tblEContract
 * navigation, plus a repository that only forwards the database factory to RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{

    public class tblContractIncomeTax
    {
        public int Id { get; set; }
        public int CustomerId { get; set; }
        public virtual tblEContract tblEContract { get; set; }
    }


    public class tblContractIncomeTaxDAL : RepositoryBase<EinvoinceEntities, tblContractIncomeTax>, ItblContractIncomeTaxDAL
    {
        public tblContractIncomeTaxDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ItblContractIncomeTaxDAL : IRepositoryBase<tblContractIncomeTax>
    {
    }
}
