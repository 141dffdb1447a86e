/*
 * Entity behind tblUserPermisionDAL holding, for one UserId and PageId, four string flags (Gview,
 * GEdit, GDelete and GAppoval) plus a Status.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class tblUserPermision
    {
        /// <summary>
        /// Id is long here, unlike the int Id on the other entities in this namespace.
        /// </summary>
        public long Id { get; set; }
        public Nullable<int> UserId { get; set; }
        public Nullable<int> PageId { get; set; }
        public string Gview { get; set; }
        public string GEdit { get; set; }
        public string GDelete { get; set; }
        public string GAppoval { get; set; }
        public string Status { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    }
}
