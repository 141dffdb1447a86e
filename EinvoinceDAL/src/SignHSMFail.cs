/*
 * SignHSMFail record naming an object by ObjType and ObjID, with invoice, customer and branch
 * references, a FailTimes counter, error text, timestamps and a Status.
 */
using Einvoince.DAL.Infrastructure;
using System;

namespace Einvoince.DAL
{
    public class SignHSMFail
    {        
        public long Id { get; set; }
        public string ObjType { get; set; }
        public string ObjID { get; set; }
        public int NoticeissuedId { get; set; }
        public int InvoiceNumber { get; set; }
        public int CustomerID { get; set; }
        public Nullable<int> BranchId { get; set; }
        public Nullable<int> IsAdjusted { get; set; }
        public Nullable<int> IsChange { get; set; }
        public Nullable<long> OldInvoiceID { get; set; }
        /// <summary>
        /// Nullable, so code that increments it must handle a null value first.
        /// </summary>
        public Nullable<int> FailTimes { get; set; }
        public string ErrorContent { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public int Status { get; set; }
    }	
}
