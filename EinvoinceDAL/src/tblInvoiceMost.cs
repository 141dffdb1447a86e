/*
 * Holds a service date and amount, surcharge figures, a status and a contact-name flag for one
 * tblIvoice reached through its virtual navigation. No totals are derived here.
 */
using System;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class tblInvoiceMost
    {
        #region Properties
        public long Id { get; set; }
        public Nullable<System.DateTime> ServiceDate { get; set; }
        public bool CheckContactName { get; set; }
        public decimal ServiceAmount { get; set; }
        public int Status { get; set; }
        public decimal SurchargeFee { get; set; }
        /// <summary>
        /// SurchargeTax is an int while the other surcharge values are decimals.
        /// </summary>
        public int SurchargeTax { get; set; }
        public decimal SurchargeAmountTax { get; set; }
        public decimal SurchargeTotal { get; set; }
                #endregion
                #region Sửa add To list
        public virtual tblIvoice tblIvoice { get; set; }
        #endregion
    }
}
