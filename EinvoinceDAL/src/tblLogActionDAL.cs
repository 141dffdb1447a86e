/*
 * Repository for tblLogAction rows; it declares nothing of its own and relies wholly on
 * RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblLogActionDAL : IRepositoryBase<tblLogAction>
    {
    }

    public class tblLogActionDAL : RepositoryBase<EinvoinceEntities, tblLogAction>, ItblLogActionDAL
    {
        public tblLogActionDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
