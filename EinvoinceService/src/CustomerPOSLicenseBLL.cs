/*
 * Reads, creates and updates per-customer POS license rows, translating between the stored
 * CustomerPOSLicense entity and CustomerPOSLicenseModel. Reads return a deferred query filtered by
 * customer and optionally by status. Writes copy each field across one by one, queue the entity
 * through customerPOSLicenseDAL and then call SaveChanges from BLLBase. Insert writes the new Id
 * back into the model it was passed.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using System.Linq;

namespace Einvoince.Service
{
    public class CustomerPOSLicenseBLL : BLLBase
    {
        private ICustomerPOSLicenseDAL customerPOSLicenseDAL;
        private ItblPackageDAL packageDAL;
        private ItblContractDAL contractDAL;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="connectionString"></param>
        public CustomerPOSLicenseBLL(string connectionString = "") : base(connectionString)
        {
            // Each DAL is built on the DatabaseFactory from the base class, so the Add and Update
            // calls made through customerPOSLicenseDAL are what the later SaveChanges calls
            // persist.
            customerPOSLicenseDAL = new CustomerPOSLicenseDAL(this.DatabaseFactory);
            packageDAL = new tblPackageDAL(this.DatabaseFactory);
            contractDAL = new tblContractDAL(this.DatabaseFactory);
        }

        /// <summary>
        /// Lấy thông tin license pos theo khách hàng
        /// </summary>
        /// <param name="CustomerId">id khách hàng</param>
        /// <param name="status"> = 0: tất cả, > 0 lọc theo status</param>
        /// <returns></returns>
        public IQueryable<CustomerPOSLicenseModel> GetCustomerPOSLicense(int CustomerId, int status = 0)
        {
            // lọc theo id khách hàng
            var x = this.customerPOSLicenseDAL.GetAll().Where(e => e.CustomerId == CustomerId);

            // lọc theo trạng thái
            if (status > 0)
            {
                // A status of 0 or any negative value skips this filter and returns every license
                // of the customer; for example, status 2 keeps only rows whose Status is 2.
                x = x.Where(e => e.Status == status);
            }
            
            //select trả về 
            return x.Select(license => new CustomerPOSLicenseModel()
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
                TemporaryChangeBy = license.TemporaryChangeBy
            });
            
        }

        /// <summary>
        /// Insert một customer pos license
        /// </summary>
        /// <param name="model"></param>
        public void InsertCustomerPOSLicense(CustomerPOSLicenseModel model)
        {
            // Id is left unset here; the row's key is read back only after the save.
            CustomerPOSLicense item = new CustomerPOSLicense();

            item.CustomerId = model.CustomerId;
            item.CreateBy = model.CreateBy;
            item.CreateDate = model.CreateDate;
            item.ModifiedBy = model.ModifiedBy;
            item.ModifiedDate = model.ModifiedDate;

            item.LicenseDateFrom = model.LicenseDateFrom;
            item.LicenseDateTo = model.LicenseDateTo;
            item.Status = model.Status;

            item.TemporaryDays = model.TemporaryDays;
            item.TemporaryDateFrom = model.TemporaryDateFrom;
            item.TemporaryDateTo = model.TemporaryDateTo;
            item.TemporaryCount = model.TemporaryCount;
            item.TemporaryChangeBy = model.TemporaryChangeBy;

            // Add only queues the entity; the row is written by SaveChanges on the next line.
            this.customerPOSLicenseDAL.Add(item);
            SaveChanges();
            // Copying the Id back lets the caller treat the model it passed as the saved record
            // without a second lookup.
            model.Id = item.Id;
        }

        /// <summary>
        /// Update thông tin của một customer pos license
        /// </summary>
        /// <param name="model"></param>
        public void UpdateCustomerPOSLicense(CustomerPOSLicenseModel model)
        {
            // Loads the existing entity by Id so the assignments below overwrite that row instead
            // of adding a new one.
            var item = this.customerPOSLicenseDAL.GetAll()
                .Where(e => e.Id == model.Id)
                .FirstOrDefault();
            if (item == null)
            {
                // A missing Id fails with a BusinessException, and nothing is saved.
                throw new BusinessException("Không có dữ liệu");
            }

            // Every field, including CustomerId and the creation fields, is overwritten from the
            // model, so the caller must send the full record and not only the changed fields.
            item.CustomerId = model.CustomerId;
            item.CreateBy = model.CreateBy;
            item.CreateDate = model.CreateDate;
            item.ModifiedBy = model.ModifiedBy;
            item.ModifiedDate = model.ModifiedDate;

            item.LicenseDateFrom = model.LicenseDateFrom;
            item.LicenseDateTo = model.LicenseDateTo;
            item.Status = model.Status;

            item.TemporaryDays = model.TemporaryDays;
            item.TemporaryDateFrom = model.TemporaryDateFrom;
            item.TemporaryDateTo = model.TemporaryDateTo;
            item.TemporaryCount = model.TemporaryCount;
            item.TemporaryChangeBy = model.TemporaryChangeBy;

            this.customerPOSLicenseDAL.Update(item);
            SaveChanges();
        }
    }
}
