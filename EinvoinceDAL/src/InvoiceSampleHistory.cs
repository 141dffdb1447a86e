/*
 * Records one snapshot of an invoice sample's logo, background and barcode images, company text
 * and branch text. Each row also holds who changed it and when, alongside Invoice_Sample_Id and
 * the tblIvoiceTempt navigation.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class InvoiceSampleHistory
    {
        public int Id { get; set; }
        /// <summary>
        /// Modify_By and Modify_Date are non-nullable, unlike the nullable audit fields on most
        /// records here, so each row holds them (0 and DateTime.MinValue by default).
        /// </summary>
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
    
        public virtual tblIvoiceTempt tblIvoiceTempt { get; set; }
    }
}
