/*
 * Holds extra per-line values for one tblIvoiceDetail, reached through a virtual navigation:
 * product code, batch number, expiry date, and separate nullable export and import quantities.
 */
using System;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class tblInvoiceDetailXKKVCBN
    {
        #region Properties
        public long Id { get; set; }
        public string ProductCode { get; set; }
        /// <summary>
        /// The quantities are nullable doubles, so they can be unset, and as binary floating point
        /// they may not hold fractions like 0.1 exactly.
        /// </summary>
        public Nullable<double> QuantityExport { get; set; }
        public Nullable<double> QuantityImport { get; set; }
        public string BatchNo { get; set; }
        public Nullable<System.DateTime> ExpiryDate { get; set; }
                #endregion
                #region Sửa add To list
        public virtual tblIvoiceDetail tblIvoiceDetail { get; set; }
        #endregion
    }
}
