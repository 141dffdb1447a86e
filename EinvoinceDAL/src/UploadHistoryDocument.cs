/*
 * Entity behind UploadHistoryDocumentDAL, with the same fields as UploadHistory plus a Type
 * string.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class UploadHistoryDocument
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public string FileName { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public Nullable<int> UserId { get; set; }
        public Nullable<System.DateTime> DateUpload { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public string Error { get; set; }
        /// <summary>
        /// The only field UploadHistory lacks; it is a plain string, so this type accepts any
        /// value.
        /// </summary>
        public string Type { get; set; }
    }
}
