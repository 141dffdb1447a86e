using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// User account: the tblUser columns that callers use, with the customer's address and
    /// negative-total setting, the branch name and tax code, and the name of the last editor.
    /// </summary>
    public class UserModel
    {
        public int Id { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Img { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int UserType { get; set; }
        public Nullable<int> AgencyId { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public int Status { get; set; }
        public Nullable<int> ErrorCount { get; set; }
        public Nullable<long> SessionKey { get; set; }
        public Nullable<int> GroupId { get; set; }
        public Nullable<System.DateTime> LastLogin { get; set; }
        public Nullable<int> PageSize { get; set; }
        public Nullable<int> Perpage { get; set; }
        public Nullable<bool> Sysuser { get; set; }
        public string Ipconfig { get; set; }
        public string LockReason { get; set; }
        public Nullable<int> BranchId { get; set; }
        public byte[] LockImage { get; set; }
        public string Roles { get; set; }
        public string EncodeId { get; set; }
        public string Address { get; set; }
        public Nullable<int> allowNegativeTotal { get; set; }
        public string BranchName { get; set; }
        public string BranchTaxCode { get; set; }
        public string ModifiedByName { get; set; }
    }
}
