/*
 * Holds one message header as strings that keep their names as they stand (PBan, MNNhan, MNGui and
 * the rest). It also carries TDiep text, an ObjType and ObjID reference, status and audit values,
 * and is tied to a tblCustomer.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class Message
    {
        public string PBan { get; set; }
        public string MNNhan { get; set; }
        public string MNGui { get; set; }
        public string MLTDiep { get; set; }
        public string MTDiep { get; set; }
        public string MTDTChieu { get; set; }
        public string MTDGoc { get; set; }
        public string MST { get; set; }
        /// <summary>
        /// SLuong, Status and the id fields are nullable ints, so null and 0 are distinct.
        /// </summary>
        public Nullable<int> SLuong { get; set; }
        public string TDiep { get; set; }
        public string ObjType { get; set; }
        public string ObjID { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> Date { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public Nullable<int> AgencyId { get; set; }
    
        public virtual tblCustomer tblCustomer { get; set; }
    }
}
