/*
 * A payment term with code, display and XML names, a nullable status, and list paging totals
 * stored on each row.
 */
using System;

namespace Einvoince.Domain
{
    public class PaymentTermsModel
    {
        public Int32 Id { get; set; }
        public String PaymentTermCode { get; set; }
        public String PaymentTermName { get; set; }
        public String PaymentTermXMLName { get; set; }
        public Nullable<Int32> Status { get; set; }
        public Int32 TotalResult { get; set; }
        public Int32 TotalPages { get; set; }
    }
}
