/*
 * Records a purchase contract by copying each field of a ContractModel into a new tblContract row.
 * The row is added through a DAL that shares the context of this BLLBase instance. The code then
 * commits with SaveChanges and hands the generated id back on the model.
 */
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service
{
    /// <summary>
    /// Purchase contracts (tblContract): how many invoice numbers a customer bought or carried over.
    /// </summary>
    public class ContractBLL : BLLBase
    {
        /// <summary>
        /// The DAL is built on this instance's DatabaseFactory, so the base class's SaveChanges
        /// commits what it adds.
        /// </summary>
        private ItblContractDAL contractDAL;

        public ContractBLL(string connectionString = "")
            : base(connectionString)
        {
            contractDAL = new tblContractDAL(DatabaseFactory);
        }

        /// <summary>
        /// Stores the contract as given and writes the new id back into model.Id.
        /// </summary>
        public void InsertContract(ContractModel model)
        {
            // The model is not checked, and model.Id is not copied; the id is read from the entity
            // only after SaveChanges.
            var contract = new tblContract();
            contract.ContactNumber = model.ContactNumber;
            contract.CustomerId = model.CustomerId;
            contract.AgencyId = model.AgencyId;
            contract.Quantum = model.Quantum;
            contract.Moneys = model.Moneys;
            contract.PackageId = model.PackageId;
            contract.Status = model.Status;
            contract.IssuerBy = model.IssuerBy;
            contract.IssuerDate = model.IssuerDate;
            contract.CreateBy = model.CreateBy;
            contract.CreateDate = model.CreateDate;
            contract.ModifiedBy = model.ModifiedBy;
            contract.ModifiedDate = model.ModifiedDate;
            contract.EContractId = model.EContractId;
            contract.Amountby = model.Amountby;
            contract.EinvoiceCode = model.EinvoiceCode;
            contract.AmountDate = model.AmountDate;
            contract.ContractType = model.ContractType;
            contract.Notes = model.Notes;
            contract.AllowShare = model.AllowShare;
            contract.QuantumRemain = model.QuantumRemain;
            contractDAL.Add(contract);
            // SaveChanges commits the whole shared context, including any other pending changes
            // made through this instance.
            SaveChanges();
            model.Id = contract.Id;
        }
    }
}
