using Einvoince.DAL.Infrastructure;
using System;

namespace Einvoince.DAL
{
    /// <summary>
    /// PIT document adjustment record, paired with its adjusting document through AdjustedPITId and
    /// AdjustedNoticeId.
    /// </summary>
    public class tblAdjustedPITDocument
    {
        public int Id { get; set; }
        /// <summary>
        /// PersonalIncomeTaxId and AdjustedPITId are long while Id is int.
        /// </summary>
        public long PersonalIncomeTaxId { get; set; }
        public int NoticeIssuedId { get; set; }
        public int DocumentNumber { get; set; }
        public int CustomerID { get; set; }
        public int Status { get; set; }
        public long AdjustedPITId { get; set; }
        public int AdjustedNoticeId { get; set; }
        public string DocumentNo { get; set; }
        public string AdjustedContent { get; set; }
        public string AdjustedUrl { get; set; }
        public Nullable<DateTime> AdjustedDate { get; set; }
        /// <summary>
        /// AdjustedDocNumber is nullable, unlike DocumentNumber, so check it before use.
        /// </summary>
        public Nullable<int> AdjustedDocNumber { get; set; }
        public Nullable<int> Type { get; set; }
        public string BeforeAdjust { get; set; }
        public string AfterAdjust { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<DateTime> ModifiedDate { get; set; }
    }
    /// <summary>
    /// Adds no members. Everything comes from RepositoryBase over EinvoinceEntities.
    /// </summary>
    public class tblAdjustedPITDocumentDAL : RepositoryBase<EinvoinceEntities, tblAdjustedPITDocument>, ItblAdjustedPITDocumentDAL
    {
        public tblAdjustedPITDocumentDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
           : base(databaseFactory)
        {
        }
    }
    public interface ItblAdjustedPITDocumentDAL : IRepositoryBase<tblAdjustedPITDocument>
    {
    }
}
