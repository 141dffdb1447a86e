/*
 * Stores a due date, delivery address, customer code, PO and system numbers, and int Type and
 * Status for one tblIvoice reached through its virtual navigation. It has no separate invoice id
 * field.
 */
using System;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class tblInvoicePridaTo
    {
        #region Properties
        public long Id { get; set; }
        public Nullable<System.DateTime> Duedate { get; set; }
        public string DeliveryAdd { get; set; }
        public string CustomerCode { get; set; }
        public string PONo { get; set; }
        public string SystemNo { get; set; }
        public int Type { get; set; }
        public int Status { get; set; }
                #endregion
                #region Sửa add To list
        public virtual tblIvoice tblIvoice { get; set; }
        #endregion
    }
}
