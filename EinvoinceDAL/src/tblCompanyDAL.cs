/*
 * Binds the tblCompany entity to the shared generic repository; the class only passes its database
 * factory to RepositoryBase and adds no queries of its own.
 */
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class tblCompanyDAL : RepositoryBase<EinvoinceEntities, tblCompany>,  ItblCompanyDAL
    {
        public tblCompanyDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ItblCompanyDAL : IRepositoryBase<tblCompany>
    {
    }
}
