/*
 * Log copy of an invoice line, with the product, quantity, price, tax and audit fields of
 * tblIvoiceDetail.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblLogInvoiceDetail
    {
        public long Id { get; set; }
        /// <summary>
        /// Unlike in tblIvoiceDetail, IvoiceId and TotalMoney are nullable and Discount and Status
        /// are strings, so values need conversion when copied between the two.
        /// </summary>
        public Nullable<long> IvoiceId { get; set; }
        public string ProductName { get; set; }
        public string Unit { get; set; }
        public Nullable<double> Number { get; set; }
        public Nullable<decimal> Price { get; set; }
        public Nullable<decimal> TotalMoney { get; set; }
        public string Discount { get; set; }
        public string Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<int> Tax { get; set; }
    
        public tblLogInvoiceDetail()
        {
        }
    }
}
