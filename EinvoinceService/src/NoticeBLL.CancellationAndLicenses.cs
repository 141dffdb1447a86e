/*
 * Cancels an issued notice and computes how much of a customer's shared license quantity remains.
 * Cancelling removes the notice's status-1 invoices and their dependent rows, then marks the
 * notice with status 4 and records the highest remaining invoice number. License reassignment
 * moves every notice of a customer from one license id to another. The three
 * CalculateNoticeGeneralUsed overloads share one query that sums CurrentNumber over the customer's
 * licensed notices in statuses 2, 4 and 5. Each overload then writes the derived figures into the
 * models it is given.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using Library;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Einvoince.Service
{
    public partial class NoticeBLL : BLLBase
    {
        /// <summary>
        /// Acts only on a notice matching the id and customer whose status is 2; any other notice
        /// or id leaves everything unchanged.
        /// </summary>
        public void CancleNoticeTB03(int customerId = 0, int userId = 0, int noticeId = 0, string cancelReason = "")
        {
            tblNoticeissued notice = noticeissuedDAL.GetAll().Where(e => (e.Id == noticeId) && e.CustomerId == customerId && e.Status == 2).FirstOrDefault();
            if (notice != null)
            {
                // xóa toàn bộ những hóa đơn có liên quan đến thông báo này
                long[] invoiceIds = invoiceDAL.GetAll().Where(e => e.NoticeissuedId == notice.Id && e.Status == 1 && e.CustomerID == customerId).Select(e => e.Id).ToArray();
                // Detail ids are gathered before any delete runs, because the last two delete
                // calls match on these detail ids rather than on invoice ids.
                long[] details = invoiceDetailDAL.GetAll().Where(e => invoiceIds.Contains(e.IvoiceId)).Select(e => e.Id).ToArray();

                // Takes the highest InvoiceNumber among the notice's invoices that are not status
                // 1, which are the ones this method keeps, or 0 if there are none. For example,
                // kept invoices numbered 1 to 7 give 7.
                int numberDelete = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId && e.NoticeissuedId == noticeId && e.Status != 1).Select(e => e.InvoiceNumber).DefaultIfEmpty(0).Max();
                
                // Both arrays must be non-empty for any row to be deleted; the notice below is
                // still updated when they are empty.
                if (invoiceIds.Length > 0 && details.Length > 0)
                {
                    invoiceDAL.Delete(e => invoiceIds.Contains(e.Id));
                    invoiceElectricDAL.Delete(e => invoiceIds.Contains(e.InvoiceId));
                    invoiceXKKVCBNDAL.Delete(e => invoiceIds.Contains(e.Id));
                    replaceInvoiceDAL.Delete(e => invoiceIds.Contains(e.ReplaceInvoiceId));
                    adjustedInvoiceDAL.Delete(e => invoiceIds.Contains(e.AdjustedInvoiceId));
                    invoicePridaToDAL.Delete(e => invoiceIds.Contains(e.Id));

                    invoiceDetailDAL.Delete(e => invoiceIds.Contains(e.IvoiceId));
                    invoiceMostDAL.Delete(e => invoiceIds.Contains(e.Id));

                    invoiceTaxFeeDAL.Delete(e => invoiceIds.Contains(e.InvoiceId ?? 0L));

                    invoiceDetailXKKVCBNDAL.Delete(e => details.Contains(e.Id));
                    invoicePridaToDetailDAL.Delete(e => details.Contains(e.Id));
                }

                notice.Status = 4; // Bỏ đi
                notice.ModifiedBy = userId;
                notice.ModifiedDate = Now;
                // With the example above, NumberDelete becomes 8 and CurrentNumber becomes 7.
                notice.NumberDelete = numberDelete + 1;
                notice.CancelReasons = cancelReason;
                notice.CurrentNumber = numberDelete;
                noticeissuedDAL.Update(notice);
                SaveChanges();
            }


        }

        /// <summary>
        /// Matches on both customer and old license id, so other customers' notices on that license
        /// id are left alone. SaveChanges runs once after all updates, and any exception goes to
        /// CatchError instead of propagating.
        /// </summary>
        public void UpdateNoticeChangeCustomerLicense(int CustomerId, int OldCustomerLicenseId, int NewCustomerLicenseId)
        {
            try
            {
                foreach (tblNoticeissued item in noticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerId && e.CustomerLicenseId == OldCustomerLicenseId).ToList())
                {
                    item.CustomerLicenseId = NewCustomerLicenseId;
                    noticeissuedDAL.Update(item);
                }
                SaveChanges();
            }
            catch (Exception ex)
            {
                this.CatchError(ex);
            }
        }


        public void CalculateNoticeGeneralUsed(List<NoticeUsingModel> notices, int customerId = 0)
        {
            // The total is computed once for the given customerId and applied to every item. Items
            // whose CustomerLicenseId is below 1 keep their values.
            int total = noticeissuedDAL.GetAll().Where(e => e.CustomerLicenseId > 0 && (e.Status == 2 || e.Status == 4 || e.Status == 5) && e.CustomerId == customerId).Select(e => e.CurrentNumber).DefaultIfEmpty(0).Sum();
            foreach (NoticeUsingModel item in notices)
            {
                if (item.CustomerLicenseId.ToInt() >= 1)
                {
                    // With quantity 100, total 30 and an item CurrentNumber of 10,
                    // ToNumberGeneralUsed is 80 and RemainNumberGeneralUsed is 70.
                    item.ToNumberGeneralUsed = item.CustomerLicenseQuantity.ToInt() - total + item.CurrentNumber;
                    item.RemainNumberGeneralUsed = item.CustomerLicenseQuantity.ToInt() - total;
                }
            }
        }

        public void CalculateNoticeGeneralUsed(List<NoticeCustomerModel> notices, int customerId = 0)
        {
            // Same calculation as the NoticeUsingModel overload, applied to NoticeCustomerModel
            // items.
            int total = noticeissuedDAL.GetAll().Where(e => e.CustomerLicenseId > 0 && (e.Status == 2 || e.Status == 4 || e.Status == 5) && e.CustomerId == customerId).Select(e => e.CurrentNumber).DefaultIfEmpty(0).Sum();
            foreach (NoticeCustomerModel item in notices)
            {
                if (item.CustomerLicenseId.ToInt() >= 1)
                {
                    item.ToNumberGeneralUsed = item.CustomerLicenseQuantity.ToInt() - total + item.CurrentNumber;
                    item.RemainNumberGeneralUsed = item.CustomerLicenseQuantity.ToInt() - total;
                }
            }
        }

        public void CalculateNoticeGeneralUsed(List<ContractModel> contracts, int customerId = 0)
        {
            int total = noticeissuedDAL.GetAll().Where(e => e.CustomerLicenseId > 0 && (e.Status == 2 || e.Status == 4 || e.Status == 5) && e.CustomerId == customerId).Select(e => e.CurrentNumber).DefaultIfEmpty(0).Sum();
            foreach (ContractModel item in contracts)
            {
                // Only contracts with AllowShare equal to 2 are updated. Their value is quantity
                // minus the total, with no CurrentNumber added back; quantity 100 and total 30
                // give 70.
                if (item.AllowShare.ToInt() == 2)
                {
                    item.ToNumberGeneralUsed = item.CustomerLicenseQuantity.ToInt() - total;
                }
            }
        }
    }
}
