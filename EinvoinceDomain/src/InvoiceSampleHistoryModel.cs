using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Pending or applied change of an invoice template's seller data, with the
    /// template's code and symbol and the name of the user who changed it.
    /// </summary>
    public class InvoiceSampleHistoryModel
    {
        public int Id { get; set; }
        public int Modify_By { get; set; }
        public System.DateTime Modify_Date { get; set; }
        public int Invoice_Sample_Id { get; set; }
        public string LogoImage { get; set; }
        public string BackgroundImage { get; set; }
        public string BarCodeImage { get; set; }
        public string Name { get; set; }
        public string Taxcode { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public string Fax { get; set; }
        public string AccBank { get; set; }
        public string Bank { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
        public string BranchName { get; set; }
        public string BranchAdd { get; set; }
        public string BranchTaxcode { get; set; }
        public int Status { get; set; }
        public Nullable<int> CusivoiceTemptId { get; set; }
        public string TemptCode { get; set; }
        public string SampleCode { get; set; }
        public string ModifiedByName { get; set; }
    }
}
