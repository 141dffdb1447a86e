/*
 * Maps one ProcessOldCircular row with its symbol, template code, invoice date and number, type,
 * status, reason, period, signed XML, file URL and document number. It has required creator and
 * customer ids, optional modification data and a navigation to a tblIvoice.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class ProcessOldCircular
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
    
        /// <summary>
        /// This navigation stays null unless Include, explicit loading or a lazy-loading proxy
        /// loads the related tblIvoice.
        /// </summary>
        public virtual tblIvoice tblIvoice { get; set; }
    }
}
