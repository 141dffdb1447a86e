/*
 * Declares the tblCusDocumentTempt record and its repository. The repository hands its database
 * factory to RepositoryBase and adds no members, so queries come from the generic base.
 */
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{

    public class tblCusDocumentTempt
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public int? CustomerID { get; set; }
        public int Type { get; set; }
        public int Status { get; set; }
        public int DocumentType { get; set; }
        public int? RowinPage { get; set; }
        public int? lang { get; set; }
        public string Datefotmat { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// CQT is a non-nullable bool, so it reads false unless it is set, while CustomerID,
        /// RowinPage and lang are nullable ints.
        /// </summary>
        public bool CQT { get; set; }

    }

    public class tblCusDocumentTemptDAL : RepositoryBase<EinvoinceEntities, tblCusDocumentTempt>, ItblCusDocumentTemptDAL
    {
        public tblCusDocumentTemptDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ItblCusDocumentTemptDAL : IRepositoryBase<tblCusDocumentTempt>
    {
    }
}
