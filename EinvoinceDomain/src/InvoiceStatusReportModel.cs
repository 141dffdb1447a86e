using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Lookup code and status of one invoice, for the status report.
    /// </summary>
    public class InvoiceStatusReportModel
    {
        public string GuideId { get; set; }
        public string GuideCode { get; set; }
        public int Status { get; set; }
    }
}
