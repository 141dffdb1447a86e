/*
 * Adds a product code, batch, expiry and detail tax and total amounts to one tblIvoiceDetail. The
 * amounts are Nullable<decimal>, so readers must handle null before using them.
 */
using System;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class tblInvoicePridaToDetail
    {
        #region Properties
        public long Id { get; set; }
        public string ProductCode { get; set; }
        public string BatchNo { get; set; }
        public Nullable<System.DateTime> ExpiryDate { get; set; }
        public Nullable<decimal> DetailAmountTax { get; set; }
        public Nullable<decimal> DetailTotalAmount { get; set; }
                #endregion
                #region Sửa add To list
        public virtual tblIvoiceDetail tblIvoiceDetail { get; set; }
        #endregion
    }
}
