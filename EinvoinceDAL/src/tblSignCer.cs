/*
 * Stores a signing certificate for a customer: serial, certificate text, validity dates, owner,
 * issuer and sign type, plus branch, user, token, password and signer fields. The constructor
 * starts both collection properties as empty HashSets so links to declarations can be added at
 * once, while tblCustomer starts null.
 */
namespace Einvoince.DAL
{
    using System;
    using System.Collections.Generic;
    
    public class tblSignCer
    {
        public tblSignCer()
        {
            this.DeclarationCertificates = new HashSet<DeclarationCertificates>();
            this.PersonIncomeTaxDeclarationCertificate = new HashSet<PersonIncomeTaxDeclarationCertificate>();
        }
    
        public long Id { get; set; }
        public string SerialNumber { get; set; }
        public string Certificate { get; set; }
        /// <summary>
        /// IssuedDate and ExpireDate are nullable, so a validity check against them must handle a
        /// missing date.
        /// </summary>
        public Nullable<System.DateTime> IssuedDate { get; set; }
        public Nullable<System.DateTime> ExpireDate { get; set; }
        public string OwnerName { get; set; }
        public string SignTypeName { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Non-nullable, so every certificate names a customer; the tblCustomer property holds that
        /// record when it is set or loaded.
        /// </summary>
        public int CustomerId { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<int> BranchId { get; set; }
        public string Access_token { get; set; }
        public string Password { get; set; }
        public Nullable<int> UserId { get; set; }
        public Nullable<int> IssuedType { get; set; }
        public string IssuerName { get; set; }
        public string SignUsers { get; set; }
    
        public virtual ICollection<DeclarationCertificates> DeclarationCertificates { get; set; }
        public virtual tblCustomer tblCustomer { get; set; }
        public virtual ICollection<PersonIncomeTaxDeclarationCertificate> PersonIncomeTaxDeclarationCertificate { get; set; }
    }
}
