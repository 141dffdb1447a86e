using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Template of PIT withholding documents of a customer, with the id of its
    /// applied sample-history row (IdSample, 0 when none).
    /// </summary>
    public class PersonalIncomeTaxTemptModel
    {
        public int Id { get; set; }
        public Nullable<int> CustomerID { get; set; }
        public Nullable<int> PersonalIncomeTaxFormNoId { get; set; }
        public string Name { get; set; }
        public string Taxcode { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public string Fax { get; set; }
        public string AccBank { get; set; }
        public string Bank { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public Nullable<int> Status { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<int> CusDocumentTemptId { get; set; }
        public string Img { get; set; }
        public string Img2 { get; set; }
        public string Img3 { get; set; }
        public string Type { get; set; }
        public int IdSample { get; set; }
    }
}
