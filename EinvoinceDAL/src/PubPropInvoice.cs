/*
 * Invoice-level record keyed by InvoiceId and linked to its tblIvoice; transport dates are
 * required, while the document and extension dates may be null.
 */
using Einvoince.DAL.Infrastructure;
using System;

namespace Einvoince.DAL
{
    public class PubPropInvoice
    {        
        public long InvoiceId { get; set; }
        public string DocumentSeries { get; set; }
        public DateTime? DocumentDate { get; set; }
        public string DocumentIssuer { get; set; }
        public string FormOfSale { get; set; }
        public string TransportAddress { get; set; }
        public DateTime TransportFrom { get; set; }
        public DateTime TransportTo { get; set; }
        public string ExtendReason { get; set; }
        public DateTime? ExtendFrom { get; set; }
        public DateTime? ExtendTo { get; set; }
        public string ExtendName { get; set; }
    
        /// <summary>
        /// Virtual, so Entity Framework may override it with a proxy that loads the related
        /// tblIvoice lazily.
        /// </summary>
        public virtual tblIvoice tblIvoice { get; set; }
    }	
}
