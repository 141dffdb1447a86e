/*
 * Entity behind UploadHistoryDAL: who uploaded which file, with what TemptCode and Symbol, when,
 * its integer Status and any Error text.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class UploadHistory
    {
        public int Id { get; set; }
        /// <summary>
        /// Both UserName and UserId are held; nothing in this type keeps the two consistent.
        /// </summary>
        public string UserName { get; set; }
        public string FileName { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public Nullable<int> UserId { get; set; }
        public Nullable<System.DateTime> DateUpload { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public string Error { get; set; }
    }
}
