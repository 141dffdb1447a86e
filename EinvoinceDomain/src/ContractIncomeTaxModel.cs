/*
 * Links a record Id to optional CustomerId, EContractId and ContractId values and a nullable
 * creation time.
 */
using System;
namespace Einvoince.Domain
{
    public class ContractIncomeTaxModel
    {
        public int Id { get; set; }
        public int? CustomerId { get; set; }
        public int? EContractId { get; set; }
        public int? ContractId { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
