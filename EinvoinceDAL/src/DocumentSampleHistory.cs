/*
 * Snapshot of a document sample's images, name, tax code, contacts, bank and branch fields. It
 * records who changed it and when, with a status, and links to one PersonalIncomeTaxTempt record.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class DocumentSampleHistory
    {
        public int Id { get; set; }
        public int Modify_By { get; set; }
        public System.DateTime Modify_Date { get; set; }
        public int Document_Sample_Id { get; set; }
        /// <summary>
        /// The three image fields are stored as strings, not byte arrays.
        /// </summary>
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
        /// <summary>
        /// Status and the Modify_ fields are non-nullable, so an unset instance reads 0 and
        /// DateTime.MinValue.
        /// </summary>
        public int Status { get; set; }
    
        public virtual PersonalIncomeTaxTempt PersonalIncomeTaxTempt { get; set; }
    }
}
