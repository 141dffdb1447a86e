/*
 * Record of an inquiry with type, status, reason, document, phone, name and tax code. Type and
 * Status are non-nullable and read 0 when unset, while both dates may be null.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class Inquiry
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public int Status { get; set; }
        public string Reason { get; set; }
        public string Document { get; set; }
        public string Phonenumber { get; set; }
        public string Name { get; set; }
        public string TaxCode { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<System.DateTime> ProcessDate { get; set; }
    }
}
