/*
 * Reads a single notice for a customer by combining two lookups: the notice through
 * noticeissuedDAL, then its template code through invoicetemptDAL. The template lookup runs only
 * after the notice is found, because it keys on the notice's IvoiceTemptId.
 */
using System.Linq;
using Einvoince.Domain;

namespace Einvoince.Service
{
    public partial class NoticeBLL : BLLBase
    {
        /// <summary>
        /// One notice of a customer by id, with its template code; a branchId above zero also
        /// requires the notice to belong to that branch. Null when no such notice exists.
        /// </summary>
        public NoticeCustomerModel GetNotice(long id, int customerId, int branchId = 0)
        {
            // Matching on both id and customerId means an id belonging to another customer yields
            // null, just as an unknown id does.
            var query = noticeissuedDAL.GetAll().Where(e => e.Id == id && e.CustomerId == customerId);
            // A branchId of zero or below, the default, leaves the branch unchecked.
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }
            var notice = query.Select(e => new NoticeCustomerModel
            {
                Id = e.Id,
                ContractNumberId = e.ContractNumberId,
                CustomerId = e.CustomerId,
                FileUrl = e.FileUrl,
                FromNumber = e.FromNumber,
                IvoiceTemptId = e.IvoiceTemptId,
                NoticeissuedChangeId = e.NoticeissuedChangeId,
                Number = e.Number,
                ToNumber = e.ToNumber,
                CurrentNumber = e.CurrentNumber,
                Symbol = e.Symbol,
                Status = e.Status,
                NoticeissuedDate = e.NoticeissuedDate,
                NumberDelete = e.NumberDelete,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                CancelReasons = e.CancelReasons,
                BranchId = e.BranchId,
                OldNumber = e.OldNumber,
                SendInvoiceType = e.SendInvoiceType,
                CustomerLicenseId = e.CustomerLicenseId
            }).FirstOrDefault();
            if (notice != null)
            {
                // When no template has that id, TemptCode keeps its default value rather than
                // failing.
                notice.TemptCode = invoicetemptDAL.GetAll().Where(t => t.Id == notice.IvoiceTemptId).Select(t => t.TemptCode).FirstOrDefault();
            }
            return notice;
        }
    }
}
