/*
 * Holds a customer record declared against the EIV_CUSTOMER table, with Id as the identity primary
 * key and a DataField on each stored property naming its column. Most columns are strings. Status,
 * IsKeepInvocie, UserID and BackInvocie are non-nullable ints and IsServiceCheck is a bool, so a
 * fresh instance gives them 0 or false. ProvinceId, AgencyName and CQThue have no attribute, and
 * apart from Id the last four columns are the only ones that set an explicit DbType.
 */
namespace Einvoince.Domain
{
    using Einvoince.Domain.EO;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    [Schema(Name = "EIV_CUSTOMER", PrimaryKey = "Id", IsIdentity = true, AutoIDColumnName = "Id", Comment = "")]
    public partial class CustomerModel
    {
        [DataField(ColumnName = "Id", DefaultValue = "", DbType = "Identity", IsPrimaryKey = true, Comment = "")]
        public int Id { get; set; }

        [DataField(ColumnName = "Name", DefaultValue = "", DbType = "", Comment = "")]
        public string Name { get; set; }

        [DataField(ColumnName = "Taxcode", DefaultValue = "", DbType = "", Comment = "")]
        public string Taxcode { get; set; }

        [DataField(ColumnName = "Address", DefaultValue = "", DbType = "", Comment = "")]
        public string Address { get; set; }

        [DataField(ColumnName = "PhoneNumber", DefaultValue = "", DbType = "", Comment = "")]
        public string PhoneNumber { get; set; }

        [DataField(ColumnName = "Email", DefaultValue = "", DbType = "", Comment = "")]
        public string Email { get; set; }

        [DataField(ColumnName = "Fax", DefaultValue = "", DbType = "", Comment = "")]
        public string Fax { get; set; }

        /// <summary>
        /// Property and column are both named website in lower case, unlike the PascalCase names
        /// around them, so any code that refers to this column must use that exact spelling.
        /// </summary>
        [DataField(ColumnName = "website", DefaultValue = "", DbType = "", Comment = "")]
        public string website { get; set; }

        [DataField(ColumnName = "RepName", DefaultValue = "", DbType = "", Comment = "")]
        public string RepName { get; set; }

        [DataField(ColumnName = "RepPosition", DefaultValue = "", DbType = "", Comment = "")]
        public string RepPosition { get; set; }

        [DataField(ColumnName = "AccBank", DefaultValue = "", DbType = "", Comment = "")]
        public string AccBank { get; set; }

        [DataField(ColumnName = "Bank", DefaultValue = "", DbType = "", Comment = "")]
        public string Bank { get; set; }

        [DataField(ColumnName = "BankNumber", DefaultValue = "", DbType = "", Comment = "")]
        public string BankNumber { get; set; }

        [DataField(ColumnName = "ContactName", DefaultValue = "", DbType = "", Comment = "")]
        public string ContactName { get; set; }

        [DataField(ColumnName = "ContactPhone", DefaultValue = "", DbType = "", Comment = "")]
        public string ContactPhone { get; set; }

        [DataField(ColumnName = "ContactEmail", DefaultValue = "", DbType = "", Comment = "")]
        public string ContactEmail { get; set; }

        /// <summary>
        /// AgencyId is a long? here, while ContractModel and EContractModel hold AgencyId as int?,
        /// so copying from this class into those needs an explicit cast.
        /// </summary>
        [DataField(ColumnName = "AgencyId", DefaultValue = "", DbType = "", Comment = "")]
        public long? AgencyId { get; set; }

        [DataField(ColumnName = "Status", DefaultValue = "", DbType = "", Comment = "")]
        public int Status { get; set; }

        [DataField(ColumnName = "CreateBy", DefaultValue = "", DbType = "", Comment = "")]
        public int? CreateBy { get; set; }

        [DataField(ColumnName = "CreateDate", DefaultValue = "", DbType = "", Comment = "")]
        public DateTime? CreateDate { get; set; }

        [DataField(ColumnName = "ModifiedBy", DefaultValue = "", DbType = "", Comment = "")]
        public int? ModifiedBy { get; set; }

        [DataField(ColumnName = "ModifiedDate", DefaultValue = "", DbType = "", Comment = "")]
        public DateTime? ModifiedDate { get; set; }
        /// <summary>
        /// IsKeepInvocie repeats its spelling in the DataField ColumnName, as BackInvocie does
        /// further down, so the property name and the column name must be kept in step.
        /// </summary>
        [DataField(ColumnName = "IsKeepInvocie", DefaultValue = "", DbType = "", Comment = "")]
        public int IsKeepInvocie { get; set; }
        /// <summary>
        /// IsReport is a string mapped to its own IsReport column.
        /// </summary>
        [DataField(ColumnName = "IsReport", DefaultValue = "", DbType = "", Comment = "")]
        public string IsReport { get; set; }
        /// <summary>
        /// IsReport, IsDateOfInvoice and IsSMS are strings despite the Is prefix, so the type does
        /// not limit their values to true and false.
        /// </summary>
        [DataField(ColumnName = "IsDateOfInvoice", DefaultValue = "", DbType = "", Comment = "")]
        public string IsDateOfInvoice { get; set; }
        [DataField(ColumnName = "IsSMS", DefaultValue = "", DbType = "", Comment = "")]
        public string IsSMS { get; set; }

        // Kiểm tra thông tin hàng hóa dịch vụ không trùng với 1 trong các dòng hàng hóa dịch vụ đã phát hành
        [DataField(ColumnName = "IsServiceCheck", DefaultValue = "", DbType = "", Comment = "")]
        public bool IsServiceCheck { get; set; }

        /// <summary>
        /// UserID is a non-nullable int column, so an instance that never sets it carries 0.
        /// </summary>
        [DataField(ColumnName = "UserID", DefaultValue = "", DbType = "", Comment = "")]
        public int UserID { get; set; }
        [DataField(ColumnName = "BackInvocie", DefaultValue = "", DbType = "", Comment = "")]
        public int BackInvocie { get; set; }

        /// <summary>
        /// ProvinceId, AgencyName and CQThue have no DataField, so they sit outside the declared
        /// columns; AgencyName holds a name string beside the numeric AgencyId column.
        /// </summary>
        public string ProvinceId { get; set; }
        public string AgencyName { get; set; }
        public string CQThue { get; set; }

        //20220820 - thêm mới cờ cho phép có tổng tiền âm
        [DataField(ColumnName = "AllowNegativeTotal", DefaultValue = "", DbType = "INT", Comment = "")]
        public int? allowNegativeTotal { get; set; }

        /// <summary>
        /// RepresentId, RepresentIdDate and RepresentPlace mirror EContractModel's properties of
        /// the same names, which that class binds to EIV_-prefixed columns instead.
        /// </summary>
        [DataField(ColumnName = "RepresentId", DefaultValue = "", DbType = "VARCHAR", Comment = "")]
        public string RepresentId { get; set; }

        [DataField(ColumnName = "RepresentIdDate", DefaultValue = "", DbType = "DATETIME", Comment = "")]
        public DateTime? RepresentIdDate { get; set; }

        [DataField(ColumnName = "RepresentPlace", DefaultValue = "", DbType = "NVARCHAR", Comment = "")]
        public string RepresentPlace { get; set; }
    }
}
