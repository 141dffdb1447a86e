/*
 * Records a link between two invoices as plain ids. It holds the first invoice's id, notice id and
 * number, the replacing invoice's matching three, plus content, url, date, document number, status
 * and audit fields.
 */
using System;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class tblInvoiceReplace
    {
        #region Properties
        /// <summary>
        /// Id is an int while both invoice ids are longs. The class has no navigation properties,
        /// so loading either invoice needs a separate query on InvoiceId or ReplaceInvoiceId.
        /// </summary>
        public int Id { get; set; }
        public long InvoiceId { get; set; }
        public int NoticeissuedId { get; set; }
        public int InvoiceNumber { get; set; }
        public long ReplaceInvoiceId { get; set; }
        public int ReplaceNoticeissuedId { get; set; }
        public int ReplaceInvoiceNumber { get; set; }
        public string ReplaceContent { get; set; }
        public string ReplaceUrl { get; set; }
        public Nullable<System.DateTime> ReplaceDate { get; set; }
        public int CustomerID { get; set; }
        public int Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string DocumentNo { get; set; }
                #endregion
                #region Sửa add To list
        #endregion
    }
}
