/*
 * Holds one template row for reading and display, with no logic; the Nullable columns may be null,
 * while Id, Status, CQT, IdSample, InvoiceType and InvoiceTypeType always carry a value, zero or
 * false by default.
 */
using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Invoice template of a customer: the template columns by name, the id of its
    /// effective sample-history row (IdSample, 0 when none) and the invoice type and subtype of its
    /// form.
    /// </summary>
    public class InvoiceTemptModel
    {
        public int Id { get; set; }
        public Nullable<int> CustomerID { get; set; }
        public Nullable<int> CusivoiceTemptId { get; set; }
        public string Name { get; set; }
        public string Taxcode { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public string Fax { get; set; }
        public string AccBank { get; set; }
        public string Bank { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public string Img { get; set; }
        public string type { get; set; }
        public int Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
        public string img2 { get; set; }
        public Nullable<int> InvoiceIdChange { get; set; }
        public string img3 { get; set; }
        public string BranchName { get; set; }
        public string BranchAdd { get; set; }
        public string BranchTaxcode { get; set; }
        public Nullable<int> BranchId { get; set; }
        public string LayoutName { get; set; }
        /// <summary>
        /// CQT is a non-nullable bool, so a value that was never set reads as false.
        /// </summary>
        public bool CQT { get; set; }
        public Nullable<int> CMTMTTien { get; set; }
        public Nullable<int> ExcludeSign { get; set; }
        public Nullable<int> OldID { get; set; }
        public string Note { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Being a plain int, IdSample cannot tell a missing history row from one whose Id is 0, so
        /// a caller has to test for 0 before looking a row up.
        /// </summary>
        public int IdSample { get; set; }
        /// <summary>
        /// InvoiceType and InvoiceTypeType are plain ints, so comparing them with the
        /// InvoiceTypeType or InvoiceTypes enums, for example Pharmacy = 10, needs a cast to int.
        /// </summary>
        public int InvoiceType { get; set; }
        public int InvoiceTypeType { get; set; }
    }
}
