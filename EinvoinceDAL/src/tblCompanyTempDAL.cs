/*
 * Declares the tblCompanyTemp record and a repository for it over EinvoinceEntities. The
 * repository class only forwards the injected database factory to RepositoryBase, so every read
 * and write comes from the generic base. ItblCompanyTempDAL adds no members beyond
 * IRepositoryBase<tblCompanyTemp>.
 */
using System;
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class tblCompanyTemp
    {
        public int Id { get; set; }
        public string CompanyName { get; set; }
        public string CompanyTaxcode { get; set; }
        public string CompanyAdd { get; set; }
        public string PhoneNumber { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// The audit columns CreateBy, CreateDate, ModifiedBy and ModifiedDate are all nullable, so
        /// code that reads them has to handle missing values.
        /// </summary>
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<int> Status { get; set; }
        public string ContractName { get; set; }
        public string AccBank { get; set; }
        public string Bank { get; set; }
    }


    public class tblCompanyTempDAL : RepositoryBase<EinvoinceEntities, tblCompanyTemp>,  ItblCompanyTempDAL
    {
        public tblCompanyTempDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ItblCompanyTempDAL : IRepositoryBase<tblCompanyTemp>
    {
    }
}
