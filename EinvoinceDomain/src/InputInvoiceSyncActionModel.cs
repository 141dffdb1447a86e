/*
 * Records one sync action for a Taxcode. Status, NumberOfInvoices and CreateBy are nullable ints,
 * so null means not given, and no range is checked.
 */
namespace Einvoince.Domain
{
    using System;

    public class InputInvoiceSyncActionModel
    {
        public int Id { get; set; }
        public string Taxcode { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> NumberOfInvoices { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public string Note { get; set; }
    }
}
