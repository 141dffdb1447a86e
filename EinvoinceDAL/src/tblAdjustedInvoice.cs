using Einvoince.DAL.Infrastructure;
using System;

namespace Einvoince.DAL
{
    /// <summary>
    /// Invoice adjustment record. The plain Invoice fields and the Adjusted fields each carry their
    /// own id, notice id and number.
    /// </summary>
    public class tblAdjustedInvoice
    {
        public int Id { get; set; }
        /// <summary>
        /// Id is int but InvoiceId and AdjustedInvoiceId are long, so do not narrow invoice ids
        /// when copying them.
        /// </summary>
        public long InvoiceId { get; set; }
        public int NoticeissuedId { get; set; }
        public int InvoiceNumber { get; set; }
        public long AdjustedInvoiceId { get; set; }
        public int AdjustedNoticeissuedId { get; set; }
        public int AdjustedInvoiceNumber { get; set; }
        public string AdjustedContent { get; set; }
        public string AdjustedUrl { get; set; }
        public Nullable<DateTime> AdjustedDate { get; set; }
        public int CustomerID { get; set; }
        public int Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<DateTime> ModifiedDate { get; set; }
        public Nullable<int> Type { get; set; }
        public string DocumentNo { get; set; }
        public string BeforeAdjust { get; set; }
        public string AfterAdjust { get; set; }
    }
    /// <summary>
    /// Adds no members. All queries and writes come from RepositoryBase over EinvoinceEntities.
    /// </summary>
    public class tblAdjustedInvoiceDAL : RepositoryBase<EinvoinceEntities, tblAdjustedInvoice>, ItblAdjustedInvoiceDAL
    {
        public tblAdjustedInvoiceDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
           : base(databaseFactory)
        {
        }
    }
    public interface ItblAdjustedInvoiceDAL : IRepositoryBase<tblAdjustedInvoice>
    {
    }
}
