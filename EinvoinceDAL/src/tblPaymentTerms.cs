/*
 * Lookup row for a payment term: a code, a display name, a separate name for XML output and an
 * optional int Status.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblPaymentTerms
    {
        public int Id { get; set; }
        public string PaymentTermCode { get; set; }
        public string PaymentTermName { get; set; }
        public string PaymentTermXMLName { get; set; }
        public Nullable<int> Status { get; set; }
    
        public tblPaymentTerms()
        {
        }
    }
}
