/*
 * Declares a record for the EIV_EMPLOYEE table with Id, a long, as the primary key and IsIdentity
 * false on the schema. Apart from Id, each property's DataField gives an explicit DbType of
 * NVARCHAR, VARCHAR, INT or DATETIME.
 */
namespace Einvoince.Domain
{
    using Einvoince.Domain.EO;
    using Einvoince.Utils.Common;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;
    [Schema(Name = "EIV_EMPLOYEE", PrimaryKey = "Id", IsIdentity = false, AutoIDColumnName = "", Comment = "")]
    public partial class EmployeeModel
    {
        /// <summary>
        /// Id is a long key, wider than the int Id used by ContractModel and CustomerModel.
        /// </summary>
        [DataField(ColumnName = "Id", DefaultValue = "", DbType = "Identity", IsPrimaryKey = true, Comment = "")]
        public long Id { get; set; }

        [DataField(ColumnName = "NNTTen", DefaultValue = "", DbType = "NVARCHAR", Comment = "")]
        public string NNTTen { get; set; }

        [DataField(ColumnName = "NNTMST", DefaultValue = "", DbType = "VARCHAR", Comment = "")]
        public string NNTMST { get; set; }

        [DataField(ColumnName = "NNTDChi", DefaultValue = "", DbType = "NVARCHAR", Comment = "")]
        public string NNTDChi { get; set; }

        [DataField(ColumnName = "NNTQTich", DefaultValue = "", DbType = "VARCHAR", Comment = "")]
        public string NNTQTich { get; set; }

        /// <summary>
        /// NNTCNCTru is the only INT-typed column here, and it is nullable, so an unset value stays
        /// null.
        /// </summary>
        [DataField(ColumnName = "NNTCNCTru", DefaultValue = "", DbType = "INT", Comment = "")]
        public int? NNTCNCTru { get; set; }

        [DataField(ColumnName = "NNTCMND", DefaultValue = "", DbType = "VARCHAR", Comment = "")]
        public string NNTCMND { get; set; }

        [DataField(ColumnName = "NNTNgCCMND", DefaultValue = "", DbType = "DATETIME", Comment = "")]
        public DateTime? NNTNgCCMND { get; set; }

        /// <summary>
        /// NNTNgCCMNDFormat names NNTNgCCMND as its ConvertData source, which pairs this string
        /// with the DateTime? column above. Its DataField has an empty ColumnName.
        /// </summary>
        [ConvertData(Name = "NNTNgCCMND")]
        [DataField(ColumnName = "", DefaultValue = "", DbType = "DATETIME", Comment = "")]
        public string NNTNgCCMNDFormat { get; set; }

        [DataField(ColumnName = "NNTNCCMND", DefaultValue = "", DbType = "NVARCHAR", Comment = "")]
        public string NNTNCCMND { get; set; }

        [DataField(ColumnName = "NNTSDThoai", DefaultValue = "", DbType = "VARCHAR", Comment = "")]
        public string NNTSDThoai { get; set; }

        [DataField(ColumnName = "NNTDCTDTu", DefaultValue = "", DbType = "VARCHAR", Comment = "")]
        public string NNTDCTDTu { get; set; }

        [DataField(ColumnName = "TCMST", DefaultValue = "", DbType = "VARCHAR", Comment = "")]
        public string TCMST { get; set; }
    }
}
