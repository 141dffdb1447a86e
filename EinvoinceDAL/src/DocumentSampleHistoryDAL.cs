/*
 * Repository for DocumentSampleHistory over EinvoinceEntities. Its constructor only forwards the
 * database factory to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class DocumentSampleHistoryDAL : RepositoryBase<EinvoinceEntities, DocumentSampleHistory>, IDocumentSampleHistoryDAL
    {
        public DocumentSampleHistoryDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IDocumentSampleHistoryDAL : IRepositoryBase<DocumentSampleHistory>
    {
    }
}
