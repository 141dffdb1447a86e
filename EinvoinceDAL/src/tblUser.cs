/*
 * Entity behind tblUserDAL with profile, account and audit fields for one user, plus navigation
 * properties to its ConfigUser collection and a RoleGroupUser.
 */
namespace Einvoince.DAL
{
    using System;
    using System.Collections.Generic;
    
    public partial class tblUser
    {
        /// <summary>
        /// Starts ConfigUser as an empty HashSet so items can be added to a new user's collection
        /// without a null check; the set also ignores a second add of the same ConfigUser instance.
        /// </summary>
        public tblUser()
        {
            this.ConfigUser = new HashSet<ConfigUser>();
        }
    
        public int Id { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Img { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// UserType and Status are non-nullable ints, so they are 0 on a new object unless set.
        /// </summary>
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
        public Nullable<int> OldId { get; set; }
        public Nullable<int> System { get; set; }
    
        /// <summary>
        /// Being virtual lets Entity Framework proxies load the related rows lazily when lazy
        /// loading is on; RoleGroupUser below is virtual for the same reason.
        /// </summary>
        public virtual ICollection<ConfigUser> ConfigUser { get; set; }
        public virtual RoleGroupUser RoleGroupUser { get; set; }
    }
}
