/*
 * Links customers to their e-contract and contract records by storing PersonalIncomeContract rows
 * and reading them back as ContractIncomeTaxModel objects. Reads filter by customer and map each
 * row into the model as a deferred query. Inserts build a new entity stamped with Now, commit it
 * through the base class and copy the generated Id back onto the caller's model.
 */
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service
{
    public class ContractIncomeTaxBLL : BLLBase
    {
        private IPersonalIncomeContractDAL personalIncomeContractDAL;
        public ContractIncomeTaxBLL() 
        {
            personalIncomeContractDAL = new PersonalIncomeContractDAL(base.DatabaseFactory);
        }

        /// <summary>
        /// With the default customerId of 0, only rows whose CustomerId is 0 are returned; the
        /// query runs when the caller enumerates it.
        /// </summary>
        public IQueryable<ContractIncomeTaxModel> GetAllEcontractByCustomerId(int customerId = 0)
        {
            return personalIncomeContractDAL.GetAll().Where(e => e.CustomerId == customerId).Select(f => new ContractIncomeTaxModel
            {
                Id = f.Id,
                CustomerId = f.CustomerId,
                EContractId = f.EContractId,
                ContractId = f.tblContractId,
                CreateDate = f.CreateDate
            });
        }

        public void InsertPersonalIncomeContract(ContractIncomeTaxModel model)
        {
            var personalIncomeContract = new PersonalIncomeContract
            {
                CreateDate = Now,
                CustomerId = model.CustomerId,
                EContractId = model.EContractId,
                tblContractId = model.ContractId
            };
            personalIncomeContractDAL.Add(personalIncomeContract);
            base.SaveChanges();
            // The Id is read only after SaveChanges, once the store has assigned it, so the
            // caller's model ends up with the stored key.
            model.Id = personalIncomeContract.Id;
        }
    }

}
