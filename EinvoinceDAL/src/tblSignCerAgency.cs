/*
 * Signing certificate held by an agency instead of a customer: mostly the same certificate, date,
 * owner, token and password fields as tblSignCer, but AgencyId is optional and there are no
 * collections or related-record properties, so the constructor does nothing.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblSignCerAgency
    {
        public long Id { get; set; }
        public string SerialNumber { get; set; }
        public string Certificate { get; set; }
        public Nullable<System.DateTime> IssuedDate { get; set; }
        public Nullable<System.DateTime> ExpireDate { get; set; }
        public string OwnerName { get; set; }
        public string SignTypeName { get; set; }
        public int Status { get; set; }
        public Nullable<int> AgencyId { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string Access_token { get; set; }
        public string Password { get; set; }
    
        public tblSignCerAgency()
        {
        }
    }
}
