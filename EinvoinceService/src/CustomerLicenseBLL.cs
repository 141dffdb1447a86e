using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service
{
    /// <summary>
    /// Reads a customer's licences (CustomerLicense rows).
    /// </summary>
    public class CustomerLicenseBLL : BLLBase
    {
        private ICustomerLicenseDAL customerLicenseDAL;

        public CustomerLicenseBLL(string connectionString = "") : base(connectionString)
        {
            customerLicenseDAL = new CustomerLicenseDAL(this.DatabaseFactory);
        }

        /// <summary>
        /// A customer's licences as a deferred query. status and licenseType filter when above zero.
        /// A licence row records no product, so productId selects nothing: every licence of the
        /// customer counts for each product.
        /// </summary>
        public IQueryable<CustomerLicenseModel> GetCustomerLicense(int CustomerId, int status = 0, int productId = 0, int licenseType = 0)
        {
            var x = customerLicenseDAL.GetAll().Where(e => e.CustomerId == CustomerId);
            if (status > 0)
            {
                x = x.Where(e => e.Status == status);
            }
            if (licenseType > 0)
            {
                x = x.Where(e => e.LicenseType == licenseType);
            }
            return x.Select(license => new CustomerLicenseModel()
            {
                Id = license.Id,
                CustomerId = license.CustomerId,
                CreateBy = license.CreateBy,
                CreateDate = license.CreateDate,
                ModifiedBy = license.ModifiedBy,
                ModifiedDate = license.ModifiedDate,
                LicenseDateFrom = license.LicenseDateFrom,
                LicenseDateTo = license.LicenseDateTo,
                Status = license.Status,
                TemporaryDays = license.TemporaryDays,
                TemporaryDateFrom = license.TemporaryDateFrom,
                TemporaryDateTo = license.TemporaryDateTo,
                TemporaryCount = license.TemporaryCount,
                TemporaryChangeBy = license.TemporaryChangeBy,
                TemporaryReasons = license.TemporaryReasons,
                ContractId = license.ContractId,
                LicenseType = license.LicenseType,
                Quantity = license.Quantity
            });
        }
    }
}
