/*
 * Links a DeclarationPersonalIncomeTax to a tblSignCer through two id fields and their
 * navigations, and records a Status and a Date on each link.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class PersonIncomeTaxDeclarationCertificate
    {
        public int DeclarationPersonalIncomeTaxId { get; set; }
        public long tblSignCerId { get; set; }
        public int Status { get; set; }
        public System.DateTime Date { get; set; }
    
        public virtual DeclarationPersonalIncomeTax DeclarationPersonalIncomeTax { get; set; }
        public virtual tblSignCer tblSignCer { get; set; }
    }
}
