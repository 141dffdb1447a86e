using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Record of an invoice processed under the old circular (adjusted or
    /// replaced outside the system): the ProcessOldCircular columns by name.
    /// </summary>
    public class ProcessOldCircularModel
    {
        public long Id { get; set; }
        public string Symbol { get; set; }
        public string TemptCode { get; set; }
        public System.DateTime DateofInvoice { get; set; }
        public int InvoiceNumber { get; set; }
        public int CreateBy { get; set; }
        public System.DateTime CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public int CustomerId { get; set; }
        public int Status { get; set; }
        public int Type { get; set; }
        public string FileUrl { get; set; }
        public string Reason { get; set; }
        public string Period { get; set; }
        public string SignXML { get; set; }
        public string DocumentNo { get; set; }
    }
}
