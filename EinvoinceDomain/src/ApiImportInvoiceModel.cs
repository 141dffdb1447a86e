/*
 * Returns an import outcome as an int Status and a Result string.
 */
namespace Einvoince.Domain
{
    public class ApiImportInvoiceModel
    {
        public int Status { set; get; }
        public string Result { set; get; }
    }
}
