using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Row of the customer licence report, filled by column name from its SQL:
    /// the customer, the end dates of its latest licence with status 2 and 3, and the number
    /// counts of its notices.
    /// </summary>
    public class ReportCustomerLicenseModel
    {
        public string Taxcode { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public Nullable<DateTime> LicenseDateTo_Status_2 { get; set; }
        public Nullable<DateTime> LicenseDateTo_Status_3 { get; set; }
        public Nullable<int> TotalRemainNumber { get; set; }
        public Nullable<int> TotalInUseNumber { get; set; }
        public Nullable<int> LicenseType { get; set; }
    }
}
