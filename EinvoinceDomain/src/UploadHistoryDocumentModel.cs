/*
 * Defines two shapes of upload history record. One has a Type field. The other is used for
 * listing: it adds a text copy of the upload date and the paging counts TotalResult and
 * TotalPages. The classes share their core fields but have no conversion between them, so changing
 * one does not change the other.
 */
using System;

namespace Einvoince.Domain
{
    public class UploadHistoryDocumentModel
    {
        public int Id { get; set; }
        public string FileName { get; set; }
        public string TemptCode { get; set; }

        public string Symbol { get; set; }

        public int? UserId { get; set; }

        public DateTime? DateUpload { get; set; }

        public int? Status { get; set; }

        public int? CustomerId { get; set; }

        public string Error { get; set; }

        public string UserName { get; set; }

        public string Type { get; set; }
    }
    public class UploadHistoryModel
    {
        public int Id { get; set; }

        public string FileName { get; set; }
        public string TemptCode { get; set; }

        public string Symbol { get; set; }

        public int? UserId { get; set; }

        public DateTime? DateUpload { get; set; }

        /// <summary>
        /// Text form of DateUpload, set separately. The DateTime stays nullable so a missing date
        /// reads null.
        /// </summary>
        public string strDateUpload { get; set; }
		
		public int? Status { get; set; }

        public int? CustomerId { get; set; }

        public string Error { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Paging counts held on each row, so every item in a page repeats the overall total and
        /// page count.
        /// </summary>
        public int TotalResult { get; set; }

        public int TotalPages { get; set; }
    }
}
