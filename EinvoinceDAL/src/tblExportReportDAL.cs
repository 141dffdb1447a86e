/*
 * Declares the tblExportReport record and its repository, which forwards the database factory to
 * RepositoryBase.
 */
using System;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public class tblExportReport
    {
        /// <summary>
        /// Id is a long, unlike the int keys of the other entities, and status and Types are
        /// strings rather than ints.
        /// </summary>
        public long Id { get; set; }
        public int? CustomerId { get; set; }
        public string status { get; set; }
        public string PathFile { get; set; }
        public DateTime? CreateDate { get; set; }
        public string Types { get; set; }

    }


    public class tblExportReportDAL : RepositoryBase<EinvoinceEntities, tblExportReport>, ItblExportReportDAL
    {
        public tblExportReportDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ItblExportReportDAL : IRepositoryBase<tblExportReport>
    {
    }
}
