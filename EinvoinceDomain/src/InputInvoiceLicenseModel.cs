/*
 * Carries a license result for a user and customer. ExpiredDate and RemainCount may be null, and
 * nothing here checks them against IsLicensed.
 */
namespace Einvoince.Domain
{
    using System;

    public class InputInvoiceLicenseModel
    {
        public bool IsLicensed { get; set; }
        public eLicenseType LicenseType { get; set; }
        public Nullable<System.DateTime> ExpiredDate { get; set; }
        public Nullable<int> RemainCount { get; set; }
        public int UserId { get; set; }
        public int CustomerId { get; set; }
    }
}
