namespace Einvoince.Domain
{
    /// <summary>CustomerLicense.Status of a licence in force.</summary>
    public enum TypeCustomerLicenseStatus
    {
        Publish = 2
    }

    /// <summary>CustomerLicense.LicenseType of the invoice licence.</summary>
    public enum CustomerLicenseType
    {
        Invoice = 1
    }

    /// <summary>Renewal filter of the customer licence report (0 means any).</summary>
    public enum CustomerGiaHan
    {
        DaGiaHan = 1,
        ChuaGiaHan = 2
    }
}
