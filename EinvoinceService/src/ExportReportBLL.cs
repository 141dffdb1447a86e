/*
 * Stores and reads export-report records, each tying a customer and a report type to a file path,
 * a status and a creation date. Update and Insert copy the same five fields from ExportReportModel
 * onto the tblExportReport entity and save at once. GetByCusId returns the first record for a
 * customer and type, or null if there is none.
 */
using System.Linq;
using Einvoince.Domain;
using Einvoince.DAL.Infrastructure;
using Einvoince.DAL;

namespace Einvoince.Service
{
    public class ExportReportBLL : BLLBase
    {
        private ItblExportReportDAL exportReportDAL;
        string strCon = CGlobal.ConnectionString;
        public ExportReportBLL(string connectionString = "")
            : base(connectionString)
        {
            exportReportDAL = new tblExportReportDAL(DatabaseFactory);
        }

        public void Update(ExportReportModel model)
        {
            // An unknown Id raises a BusinessException, so Update never creates a row; Insert is
            // the only path that adds one.
            var data = exportReportDAL.GetAll().Where(e => e.Id == model.Id).FirstOrDefault();
            if (data == null)
            {
                throw new BusinessException("Không tìm thấy dữ liệu.");
            }
            data.CustomerId = model.CustomerId;
            data.status = model.status;
            data.PathFile = model.PathFile;
            data.CreateDate = model.CreateDate;
            data.Types = model.Types;
            exportReportDAL.Update(data);
            SaveChanges();
        }

        public void Insert(ExportReportModel model)
        {
            var data = new DAL.tblExportReport();
            data.CustomerId = model.CustomerId;
            data.status = model.status;
            data.PathFile = model.PathFile;
            data.CreateDate = model.CreateDate;
            data.Types = model.Types;

            exportReportDAL.Add(data);
            SaveChanges();
        }

        public ExportReportModel GetByCusId(int CustomerId, string Types)
        {
            // Insert does not check for an existing customer and type, so several rows may match;
            // in that case the first row the database returns is used.
            return exportReportDAL.GetAll().Where(e => e.CustomerId == CustomerId && e.Types == Types)
                .Select(e => new ExportReportModel
                {
                    Id = e.Id,
                    CustomerId = e.CustomerId,
                    status = e.status,
                    PathFile = e.PathFile,
                    CreateDate = e.CreateDate,
                    Types = e.Types
                }).FirstOrDefault();
        }
    }
}
