/*
 * Repository for tblProduct rows; construction only hands the factory to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblProductDAL : IRepositoryBase<tblProduct>
    {
    }

    public class tblProductDAL : RepositoryBase<EinvoinceEntities, tblProduct>, ItblProductDAL
    {
        public tblProductDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
