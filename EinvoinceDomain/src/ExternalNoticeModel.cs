/*
 * Holds a notice row declared against EIV_External_Notice, with Id as the identity key. It stores
 * a Tempt number, Symbol, CurrentNumber, CustomerId, Status, BranchId and audit columns.
 * BranchTaxcode and BranchName both name BranchId through ConvertData, so one branch id backs two
 * strings, neither of which has a DataField.
 */
namespace Einvoince.Domain
{
    using Einvoince.Domain.EO;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    [Schema(Name = "EIV_External_Notice", PrimaryKey = "Id", IsIdentity = true, AutoIDColumnName = "Id", Comment = "")]
    public partial class ExternalNoticeModel
    {
        [DataField(ColumnName = "Id", DefaultValue = "", DbType = "Identity", IsPrimaryKey = true, Comment = "")]
        public int Id { get; set; }

        /// <summary>
        /// Tempt is an int? here, while ExternalInvoiceModel stores TemptCode as a string.
        /// </summary>
        [DataField(ColumnName = "Tempt", DefaultValue = "", DbType = "Int", Comment = "")]
        public int? Tempt { get; set; }

        [DataField(ColumnName = "Symbol", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string Symbol { get; set; }

        /// <summary>
        /// CurrentNumber is nullable, so a notice with no number set holds null rather than 0.
        /// </summary>
        [DataField(ColumnName = "CurrentNumber", DefaultValue = "", DbType = "Int", Comment = "")]
        public int? CurrentNumber { get; set; }

        [DataField(ColumnName = "CustomerId", DefaultValue = "", DbType = "Int", Comment = "")]
        public int? CustomerId { get; set; }

        [DataField(ColumnName = "Status", DefaultValue = "", DbType = "Int", Comment = "")]
        public int? Status { get; set; }

        [DataField(ColumnName = "BranchId", DefaultValue = "", DbType = "Int", Comment = "")]
        public int? BranchId { get; set; }

        [DataField(ColumnName = "CreateBy", DefaultValue = "", DbType = "Int", Comment = "")]
        public int? CreateBy { get; set; }

        [DataField(ColumnName = "CreateDate", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? CreateDate { get; set; }

        [DataField(ColumnName = "ModifiedBy", DefaultValue = "", DbType = "Int", Comment = "")]
        public int? ModifiedBy { get; set; }

        [DataField(ColumnName = "ModifiedDate", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? ModifiedDate { get; set; }

        [ConvertData(Name = "BranchId")]
        public string BranchTaxcode { get; set; }

        [ConvertData(Name = "BranchId")]
        public string BranchName { get; set; }
    }
}
