/*
 * Holds a message's header strings, a required NNhan date and TTTNhan int, and the Errors rows
 * tied to it through the collection.
 */
namespace Einvoince.DAL
{
    using System;
    using System.Collections.Generic;
    
    public partial class MsgError
    {
        /// <summary>
        /// Starts Errors as an empty HashSet, so rows can be added to a new object without a null
        /// check.
        /// </summary>
        public MsgError()
        {
            this.Errors = new HashSet<Errors>();
        }
    
        public string MTDiep { get; set; }
        public string PBan { get; set; }
        public string MNNhan { get; set; }
        public string MNGui { get; set; }
        public string MTDTChieu { get; set; }
        public string MTDGoc { get; set; }
        public System.DateTime NNhan { get; set; }
        public int TTTNhan { get; set; }
        public string MLTDiep { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public Nullable<int> AgencyId { get; set; }
    
        public virtual ICollection<Errors> Errors { get; set; }
    }
}
