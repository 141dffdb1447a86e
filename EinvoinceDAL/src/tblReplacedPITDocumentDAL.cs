/*
 * Repository for tblReplacedPITDocument rows; it declares nothing beyond a constructor that
 * forwards the database factory to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;


    public interface ItblReplacedPITDocumentDAL : IRepositoryBase<tblReplacedPITDocument>
    {
    }

    public class tblReplacedPITDocumentDAL : RepositoryBase<EinvoinceEntities, tblReplacedPITDocument>, ItblReplacedPITDocumentDAL
    {
        public tblReplacedPITDocumentDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory) : base(databaseFactory) { }
    }


}
