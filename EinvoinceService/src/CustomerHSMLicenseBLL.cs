/*
 * Reads, inserts and updates customer HSM license records, copying every CustomerHSMLicense entity
 * field to or from a CustomerHSMLicenseModel. The constructor builds three data-access objects on
 * the DatabaseFactory that BLLBase provides, so the license, contract and package queries all come
 * from the same factory. Reads return models rather than entities. GetUsingCustomerHSMLicense also
 * joins each license to its contract and that contract's package. Insert and update each call
 * base.SaveChanges right after the data-access call, so every call commits on its own.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using System.Collections.Generic;
using System.Linq;

namespace Einvoince.Service
{
    public class CustomerHSMLicenseBLL : BLLBase
    {
        ICustomerHSMLicenseDAL customerHSMLicenseDAL;
        ItblPackageDAL packageDAL;
        ItblContractDAL contractDAL;
        /// <summary>
        /// The connection string goes to BLLBase, and the three data-access objects are built from
        /// the DatabaseFactory it exposes.
        /// </summary>
        public CustomerHSMLicenseBLL(string connectionString = "") : base(connectionString) {
            customerHSMLicenseDAL = new CustomerHSMLicenseDAL(DatabaseFactory);
            packageDAL = new tblPackageDAL(DatabaseFactory);
            contractDAL = new tblContractDAL(DatabaseFactory);
        }

        /// <summary>
        /// Returns an unexecuted query, so callers can add filters or paging before it runs. A
        /// status of 0 or below means no status filter; for example, status 2 keeps only licenses
        /// with Status == 2.
        /// </summary>
        public IQueryable<CustomerHSMLicenseModel> GetCustomerHSMLicense(int CustomerId, int status = 0)
        {

            IQueryable<CustomerHSMLicense> query = customerHSMLicenseDAL.GetAll().Where(e => e.CustomerId == CustomerId);
            if (status > 0)
            {
                query = query.Where(e => e.Status == status);
            }

            // The projection is part of the query, so it is translated and run only when the
            // caller enumerates the result.
            return query.Select(license => new CustomerHSMLicenseModel()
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
                ContractId = license.ContractId,
                ContractIdAppliedFor = license.ContractIdAppliedFor,
                Taxcode = license.Taxcode,
                IssuedDate = license.IssuedDate,
                ExpireDate = license.ExpireDate,
                Certificate = license.Certificate,
                SerialNumber = license.SerialNumber,
                Access_token = license.Access_token,

            });
        }
        /// <summary>
        /// The model's Id is not copied to the new entity; the key comes from the stored entity
        /// instead.
        /// </summary>
        public void InsertCustomerHSMLicense(CustomerHSMLicenseModel model) {
            CustomerHSMLicense customerHSMLicense = new CustomerHSMLicense();
            customerHSMLicense.CustomerId = model.CustomerId;
            customerHSMLicense.CreateBy = model.CreateBy;
            customerHSMLicense.CreateDate = model.CreateDate;
            customerHSMLicense.ModifiedBy = model.ModifiedBy;
            customerHSMLicense.ModifiedDate = model.ModifiedDate;
            customerHSMLicense.LicenseDateFrom = model.LicenseDateFrom;
            customerHSMLicense.LicenseDateTo = model.LicenseDateTo;
            customerHSMLicense.Status = model.Status;
            customerHSMLicense.ContractId = model.ContractId;
            customerHSMLicense.ContractIdAppliedFor = model.ContractIdAppliedFor;
            customerHSMLicense.Taxcode = model.Taxcode;
            customerHSMLicense.IssuedDate = model.IssuedDate;
            customerHSMLicense.ExpireDate = model.ExpireDate;
            customerHSMLicense.Certificate = model.Certificate;
            customerHSMLicense.SerialNumber = model.SerialNumber;
            customerHSMLicense.Access_token = model.Access_token;

            customerHSMLicenseDAL.Add(customerHSMLicense);
            base.SaveChanges();
            // Read after SaveChanges so the caller's model carries the Id the entity has once it
            // is saved.
            model.Id = customerHSMLicense.Id;
        }
        public void UpdateCustomerHSMLicense(CustomerHSMLicenseModel model)
        {
            // Matches on Id alone and ignores CustomerId, so any license can be updated by its
            // key.
            CustomerHSMLicense license = customerHSMLicenseDAL.GetAll().Where(e => e.Id == model.Id).FirstOrDefault();
            if (license == null)
            {
                // A missing Id is reported as a BusinessException instead of adding a new row.
                throw new BusinessException("Không có dữ liệu");
            }
            // Every field is overwritten, including CreateBy and CreateDate, so the caller must
            // pass the original creation values or they are replaced.
            license.CustomerId = model.CustomerId;
            license.CreateBy = model.CreateBy;
            license.CreateDate = model.CreateDate;
            license.ModifiedBy = model.ModifiedBy;
            license.ModifiedDate = model.ModifiedDate;
            license.LicenseDateFrom = model.LicenseDateFrom;
            license.LicenseDateTo = model.LicenseDateTo;
            license.Status = model.Status;
            license.ContractId = model.ContractId;
            license.ContractIdAppliedFor = model.ContractIdAppliedFor;
            license.Taxcode = model.Taxcode;
            license.IssuedDate = model.IssuedDate;
            license.ExpireDate = model.ExpireDate;
            license.Certificate = model.Certificate;
            license.SerialNumber = model.SerialNumber;
            license.Access_token = model.Access_token;
            customerHSMLicenseDAL.Update(license);
            base.SaveChanges();
        }
        public IList<CustomerHSMLicenseModel> GetUsingCustomerHSMLicense(int customerId)
        {
            // Only this customer's licenses are used, and every contract is offered to the join
            // below.
            IQueryable<CustomerHSMLicense> licenses = customerHSMLicenseDAL.GetAll().Where(s => s.CustomerId == customerId);
            IQueryable<tblContract> contracts = contractDAL.GetAll();

            // Both joins are inner joins. A license whose ContractId matches no contract, or whose
            // contract's PackageId matches no package, is left out. No package field reaches the
            // result, so the second join only filters.
            var query = licenses.Join(
                contracts,
                license => license.ContractId,
                contract => contract.Id,
                (license, contract) => new
                {
                    license = license,
                    contract = contract
                }).Join(
                packageDAL.GetAll(),
                h => h.contract.PackageId,
                package => package.Id,
                (h, package) => new CustomerHSMLicenseModel()
                {
                    Id = h.license.Id,
                    CustomerId = h.license.CustomerId,
                    LicenseDateFrom = h.license.LicenseDateFrom,
                    LicenseDateTo = h.license.LicenseDateTo,
                    Status = h.license.Status,
                    ContractId = h.license.ContractId,
                    CreateBy = h.license.CreateBy,
                    CreateDate = h.license.CreateDate,
                    ModifiedBy = h.license.ModifiedBy,
                    ModifiedDate = h.license.ModifiedDate,
                    ContractIdAppliedFor = h.license.ContractIdAppliedFor,
                    Taxcode = h.license.Taxcode,
                    IssuedDate = h.license.IssuedDate,
                    ExpireDate = h.license.ExpireDate,
                    Certificate = h.license.Certificate,
                    SerialNumber = h.license.SerialNumber,
                    Access_token = h.license.Access_token
                }).OrderByDescending(e=>e.Id);

            // ToList runs the query at once and returns the licenses ordered by Id, highest first.
            return query.ToList();
        }
    }
}
