/*
 * Holds extra properties tied to one invoice by InvoiceId. These are the document series, date and
 * issuer, the sale form, transport address and period, and an extension reason with its period and
 * name.
 */
using System;

namespace Einvoince.Domain
{
    public class PubPropInvoiceModel
    {
        public long InvoiceId { get; set; }

        public string DocumentSeries { get; set; }

        public DateTime? DocumentDate { get; set; }

        public string DocumentIssuer { get; set; }
        /// <summary>
        /// type:NVAN - Hình thức bán hàng (web form)
        /// </summary>
        public string FormOfSale { get; set; }

        public string TransportAddress { get; set; }

        /// <summary>
        /// Not nullable, unlike the document and extension dates. An unset transport period
        /// therefore reads DateTime.MinValue, not null.
        /// </summary>
        public DateTime TransportFrom { get; set; }

        public DateTime TransportTo { get; set; }

        public string ExtendReason { get; set; }

        public DateTime? ExtendFrom { get; set; }

        public DateTime? ExtendTo { get; set; }

        public string ExtendName { get; set; }
    }
}
