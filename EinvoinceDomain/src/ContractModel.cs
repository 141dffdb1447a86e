/*
 * Describes a contract row for the EINVOICE_CONTRACT table through the Schema and DataField
 * attributes from Einvoince.Domain.EO. Id is declared as the identity primary key, and each
 * DataField names the column its property pairs with. Properties tagged ConvertData name an id
 * column (CustomerId, PackageId, CreateBy, IssuerBy) that a display string is tied to. The
 * trailing properties carry no attribute at all, so they hold values outside the declared column
 * list.
 */
namespace Einvoince.Domain
{
    using Einvoince.Domain.EO;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    [Schema(Name = "EINVOICE_CONTRACT", PrimaryKey = "Id", IsIdentity = true, AutoIDColumnName = "Id", Comment = "")]
    public partial class ContractModel
    {
        /// <summary>
        /// The class-level Schema also lists Id as PrimaryKey and AutoIDColumnName, so these
        /// settings and this DataField must be changed together if the key column is renamed.
        /// </summary>
        [DataField(ColumnName = "Id", DefaultValue = "", DbType = "Identity", IsPrimaryKey = true, Comment = "")]
        public int Id { get; set; }

        [DataField(ColumnName = "ContactNumber", DefaultValue = "", DbType = "", Comment = "")]
        public string ContactNumber { get; set; }

        [DataField(ColumnName = "CustomerId", DefaultValue = "", DbType = "", Comment = "")]
        public int? CustomerId { get; set; }

        [DataField(ColumnName = "AgencyId", DefaultValue = "", DbType = "", Comment = "")]
        public int? AgencyId { get; set; }

        [DataField(ColumnName = "Quantum", DefaultValue = "", DbType = "", Comment = "")]
        public int? Quantum { get; set; }

        [DataField(ColumnName = "Unit", DefaultValue = "", DbType = "", Comment = "")]
        public string Unit { get; set; }

        /// <summary>
        /// Moneys is the only column here given DbType money; apart from Id's Identity, the other
        /// DataFields leave DbType empty.
        /// </summary>
        [DataField(ColumnName = "Moneys", DefaultValue = "", DbType = "money", Comment = "")]
        public decimal? Moneys { get; set; }

        [DataField(ColumnName = "PackageId", DefaultValue = "", DbType = "", Comment = "")]
        public int? PackageId { get; set; }

        /// <summary>
        /// Status and EStatus are non-nullable ints, so an unset instance carries 0 for both rather
        /// than null, unlike the nullable id and date columns.
        /// </summary>
        [DataField(ColumnName = "Status", DefaultValue = "", DbType = "", Comment = "")]
        public int Status { get; set; }

        [DataField(ColumnName = "EStatus", DefaultValue = "", DbType = "", Comment = "")]
        public int EStatus { get; set; }

        [DataField(ColumnName = "IssuerBy", DefaultValue = "", DbType = "", Comment = "")]
        public int? IssuerBy { get; set; }

        [DataField(ColumnName = "IssuerDate", DefaultValue = "", DbType = "", Comment = "")]
        public DateTime? IssuerDate { get; set; }

        [DataField(ColumnName = "CreateBy", DefaultValue = "", DbType = "", Comment = "")]
        public int? CreateBy { get; set; }

        [DataField(ColumnName = "CreateDate", DefaultValue = "", DbType = "", Comment = "")]
        public DateTime? CreateDate { get; set; }

        [DataField(ColumnName = "ModifiedBy", DefaultValue = "", DbType = "", Comment = "")]
        public int? ModifiedBy { get; set; }

        [DataField(ColumnName = "ModifiedDate", DefaultValue = "", DbType = "", Comment = "")]
        public DateTime? ModifiedDate { get; set; }

        [DataField(ColumnName = "EContractId", DefaultValue = "", DbType = "", Comment = "")]
        public int? EContractId { get; set; }

        [DataField(ColumnName = "Amountby", DefaultValue = "", DbType = "", Comment = "")]
        public string Amountby { get; set; }
     
        [DataField(ColumnName = "EinvoiceCode", DefaultValue = "", DbType = "", Comment = "")]//mã quản lý hợp đồng
        public string EinvoiceCode { get; set; }

        [DataField(ColumnName = "AmountDate", DefaultValue = "", DbType = "", Comment = "")]
        public DateTime? AmountDate { get; set; }

        /// <summary>
        /// Name and Taxcode both point ConvertData at CustomerId, so one customer id backs two
        /// display strings, and neither of them has a DataField.
        /// </summary>
        [ConvertData(Name = "CustomerId")]
        public string Name { get; set; }

        [ConvertData(Name = "CustomerId")]
        public string Taxcode { get; set; }

        [ConvertData(Name = "PackageId")]
        public string PackageName { get; set; }

        [ConvertData(Name = "CreateBy")]
        public string CreateName { get; set; }

        /// <summary>
        /// IssueName pairs with IssuerBy the same way CreateName pairs with CreateBy.
        /// </summary>
        [ConvertData(Name = "IssuerBy")]
        public string IssueName { get; set; }

        /// <summary>
        /// From here on no property carries DataField or ConvertData; PackageStatus, ContractType
        /// and ToNumberGeneralUsed are non-nullable ints that default to 0, while the rest are
        /// nullable ints or strings.
        /// </summary>
        public int PackageStatus { get; set; }
        public int ContractType { get; set; }
        public string Notes { get; set; }
        public int? AllowShare { get; set; }
        public int? QuantumRemain { get; set; }
        public int? ContractParticipantsType { get; set; }
        public int? CustomerLicenseQuantity { get; set; }
        public int ToNumberGeneralUsed { get; set; }
    }
}
