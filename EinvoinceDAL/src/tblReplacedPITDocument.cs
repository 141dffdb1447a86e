/*
 * Links a document to the one replacing it: the original's record id, notice, number and customer,
 * and the replacement's ids, number, content, URL and date.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblReplacedPITDocument
    {
        public int Id { get; set; }
        public long PersonalIncomeTaxId { get; set; }
        public int NoticeIssuedId { get; set; }
        public int DocumentNumber { get; set; }
        public int CustomerID { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// The Replace fields are nullable while the original's are required, so a row can be
        /// stored with no replacement filled in; DocumentNumber is an int and DocumentNo a separate
        /// string.
        /// </summary>
        public Nullable<long> ReplacePITId { get; set; }
        public Nullable<int> ReplaceNoticeissuedId { get; set; }
        public string DocumentNo { get; set; }
        public string ReplaceContent { get; set; }
        public string ReplaceUrl { get; set; }
        public Nullable<System.DateTime> ReplaceDate { get; set; }
        public Nullable<int> ReplaceDocNumber { get; set; }
        public Nullable<int> Type { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    
        public tblReplacedPITDocument()
        {
        }
    }
}
