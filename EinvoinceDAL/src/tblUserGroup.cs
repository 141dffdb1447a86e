/*
 * Entity behind tblUserGroupDAL that links a UserId to a GroupID, with a string Status and
 * nullable audit fields.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class tblUserGroup
    {
        public int Id { get; set; }
        /// <summary>
        /// Spelled GroupID here but GroupId on tblUser.
        /// </summary>
        public Nullable<int> GroupID { get; set; }
        public Nullable<int> UserId { get; set; }
        public string Status { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    }
}
