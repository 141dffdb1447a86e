/*
 * Links one invoice to a related one. For each side it keeps template code, symbol, number, status
 * and date, plus customer, status, content and audit stamps. It owns a set of
 * ExternalInvoiceRelatedProcessDoc records, each pointing back here through its navigation
 * property and carrying a ProcessID.
 */
namespace Einvoince.DAL
{
    using System;
    using System.Collections.Generic;
    
    public partial class ExternalInvoiceRelatedProcess
    {
        public ExternalInvoiceRelatedProcess()
        {
            // The document set starts empty rather than null, so documents can be added to a new
            // process at once.
            this.ExternalInvoiceRelatedProcessDoc = new HashSet<ExternalInvoiceRelatedProcessDoc>();
        }
    
        public long Id { get; set; }
        public Nullable<long> InvoiceId { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public Nullable<int> InvoiceNumber { get; set; }
        public Nullable<int> InvoiceStatus { get; set; }
        public Nullable<System.DateTime> DateofInvoice { get; set; }
        /// <summary>
        /// The Related fields repeat the five invoice fields above, field by field, for the other
        /// invoice.
        /// </summary>
        public Nullable<long> RelatedInvoiceId { get; set; }
        public string RelatedTemptCode { get; set; }
        public string RelatedSymbol { get; set; }
        public Nullable<int> RelatedInvoiceNumber { get; set; }
        public Nullable<int> RelatedInvoiceStatus { get; set; }
        public Nullable<System.DateTime> RelatedDateofInvoice { get; set; }
        public Nullable<int> CustomerID { get; set; }
        public Nullable<int> Status { get; set; }
        public string Content { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    
        /// <summary>
        /// Virtual, so a derived type can override it. Replacing it through the setter discards the
        /// set made in the constructor.
        /// </summary>
        public virtual ICollection<ExternalInvoiceRelatedProcessDoc> ExternalInvoiceRelatedProcessDoc { get; set; }
    }
}
