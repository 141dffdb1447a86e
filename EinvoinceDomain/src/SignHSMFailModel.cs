/*
 * Records one failed signing attempt. It links an object, given by type and id string, to its
 * notice, invoice number, customer and branch, and keeps a fail count, error text and timestamps.
 */
using System;

namespace Einvoince.Domain
{
    public class SignHSMFailModel
    {
        public long Id { get; set; }

        public string ObjType { get; set; }

        public string ObjID { get; set; }

        public int NoticeissuedId { get; set; }

        public int InvoiceNumber { get; set; }

        public int CustomerID { get; set; }

        public int? BranchId { get; set; }

        public int? IsAdjusted { get; set; }

        public int? IsChange { get; set; }

        public long? OldInvoiceID { get; set; }

        /// <summary>
        /// Nullable, so a record may hold null rather than 0. Any code that adds to the count must
        /// treat null as a starting value.
        /// </summary>
        public int? FailTimes { get; set; }

        public string ErrorContent { get; set; }

        public DateTime? CreateDate { get; set; }

        public DateTime? ModifiedDate { get; set; }

        public int Status { get; set; }
    }
}
