/*
 * Attaches SoLo and HanDung text to one tblIvoiceDetail row, keyed by InvoiceDetailId.
 */
namespace Einvoince.DAL
{
    public partial class InvoiceDetailPharmacy
    {
        public long InvoiceDetailId { get; set; }
        public string SoLo { get; set; }
        public string HanDung { get; set; }
    
        public virtual tblIvoiceDetail tblIvoiceDetail { get; set; }
    }
}
