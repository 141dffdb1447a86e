/*
 * Models an electronic contract row declared against EINVOICE_ECONTRACT, with Id as the identity
 * primary key. It holds company, bank and representative details, package quantity and money, the
 * XmlContent and FileUrl strings, and the signing and approval dates. Properties with DataField
 * pair with a named column, and several property names differ from their columns: PhoneNumber uses
 * Phone, types uses EIV_Type, and the EIV_ group maps to renamed properties. Properties without
 * DataField, such as PackageName, estatus and PaymentRecords, carry extra values beside the
 * columns. PaymentRecords stays null until a caller assigns a list.
 */
using Einvoince.Domain.EO;
using System;
using System.Collections.Generic;

namespace Einvoince.Domain
{
    [Schema(Name = "EINVOICE_ECONTRACT", PrimaryKey = "Id", IsIdentity = true, AutoIDColumnName = "Id", Comment = "")]
    public class EContractModel
    {
        [DataField(ColumnName = "Id", DefaultValue = "", DbType = "Identity", IsPrimaryKey = true, Comment = "")]
        public int Id { get; set; }

        [DataField(ColumnName = "ContactNumber", DefaultValue = "", DbType = "", Comment = "")]
        public string ContactNumber { get; set; }

        [DataField(ColumnName = "CustomerId", DefaultValue = "", DbType = "", Comment = "")]
        public int? CustomerId { get; set; }

        [DataField(ColumnName = "CompanyName", DefaultValue = "", DbType = "", Comment = "")]
        public string CompanyName { get; set; }

        [DataField(ColumnName = "Taxcode", DefaultValue = "", DbType = "", Comment = "")]
        public string Taxcode { get; set; }

        [DataField(ColumnName = "Address", DefaultValue = "", DbType = "", Comment = "")]
        public string Address { get; set; }

        /// <summary>
        /// The property is PhoneNumber but its column is Phone, unlike CustomerModel, where the
        /// column is also named PhoneNumber.
        /// </summary>
        [DataField(ColumnName = "Phone", DefaultValue = "", DbType = "", Comment = "")]
        public string PhoneNumber { get; set; }

        [DataField(ColumnName = "Fax", DefaultValue = "", DbType = "", Comment = "")]
        public string Fax { get; set; }

        [DataField(ColumnName = "Email", DefaultValue = "", DbType = "", Comment = "")]
        public string Email { get; set; }

        [DataField(ColumnName = "AccBank", DefaultValue = "", DbType = "", Comment = "")]
        public string AccBank { get; set; }

        [DataField(ColumnName = "Bank", DefaultValue = "", DbType = "", Comment = "")]
        public string Bank { get; set; }

        [DataField(ColumnName = "Represent", DefaultValue = "", DbType = "", Comment = "")]
        public string Represent { get; set; }

        [DataField(ColumnName = "Position", DefaultValue = "", DbType = "", Comment = "")]
        public string Position { get; set; }

        [DataField(ColumnName = "Quantum", DefaultValue = "", DbType = "", Comment = "")]
        public int? Quantum { get; set; }

        [DataField(ColumnName = "Unit", DefaultValue = "", DbType = "", Comment = "")]
        public string Unit { get; set; }

        /// <summary>
        /// Moneys leaves DbType empty here, whereas ContractModel tags its Moneys column as money.
        /// </summary>
        [DataField(ColumnName = "Moneys", DefaultValue = "", DbType = "", Comment = "")]
        public decimal? Moneys { get; set; }

        [DataField(ColumnName = "PackageId", DefaultValue = "", DbType = "", Comment = "")]
        public int? PackageId { get; set; }

        [DataField(ColumnName = "FileUrl", DefaultValue = "", DbType = "", Comment = "")]
        public string FileUrl { get; set; }

        [DataField(ColumnName = "Status", DefaultValue = "", DbType = "", Comment = "")]
        public int Status { get; set; }

        /// <summary>
        /// XmlContent is a plain string column, so this class stores the XML as text and does no
        /// parsing of it.
        /// </summary>
        [DataField(ColumnName = "XmlContent", DefaultValue = "", DbType = "", Comment = "")]
        public string XmlContent { get; set; }

        [DataField(ColumnName = "SignDate", DefaultValue = "", DbType = "", Comment = "")]
        public DateTime? SignDate { get; set; }

        [DataField(ColumnName = "ApprovalDate", DefaultValue = "", DbType = "", Comment = "")]
        public DateTime? ApprovalDate { get; set; }

        [DataField(ColumnName = "Symbol", DefaultValue = "", DbType = "", Comment = "")]
        public string Symbol { get; set; }

        [DataField(ColumnName = "TemptCode", DefaultValue = "", DbType = "", Comment = "")]
        public string TemptCode { get; set; }

        [DataField(ColumnName = "CreateBy", DefaultValue = "", DbType = "", Comment = "")]
        public int? CreateBy { get; set; }

        [DataField(ColumnName = "CreateDate", DefaultValue = "", DbType = "", Comment = "")]
        public DateTime? CreateDate { get; set; }

        [DataField(ColumnName = "ModifiedBy", DefaultValue = "", DbType = "", Comment = "")]
        public int? ModifiedBy { get; set; }

        [DataField(ColumnName = "ModifiedDate", DefaultValue = "", DbType = "", Comment = "")]
        public DateTime? ModifiedDate { get; set; }

        [DataField(ColumnName = "AgencyId", DefaultValue = "", DbType = "", Comment = "")]
        public int? AgencyId { get; set; }

        [DataField(ColumnName = "AgencySignDate", DefaultValue = "", DbType = "", Comment = "")]
        public DateTime? AgencySignDate { get; set; }

        //thêm thông tin cho hợp đồng acc mẫu
        [DataField(ColumnName = "EIV_Type", DefaultValue = "", DbType = "", Comment = "")]
        public string types { get; set; }

        /// <summary>
        /// RepresentId and its date and place columns carry the EIV_ prefix in their column names
        /// but not in the property names.
        /// </summary>
        [DataField(ColumnName = "EIV_RepresentId", DefaultValue = "", DbType = "", Comment = "")]
        public string RepresentId { get; set; }

        [DataField(ColumnName = "EIV_RepresentIdDate", DefaultValue = "", DbType = "", Comment = "")]
        public DateTime? RepresentIdDate { get; set; }//Ngày tháng năm cấp CCCD người đại diện

        [DataField(ColumnName = "EIV_RepresentPlace", DefaultValue = "", DbType = "", Comment = "")]
        public string RepresentPlace { get; set; }//Nơi cấp CCCD người đại diện

        [DataField(ColumnName = "EIV_CompanyAdd", DefaultValue = "", DbType = "", Comment = "")]
        public string CompanyAdd { get; set; }

        /// <summary>
        /// In this EIV_ group the property names differ from the columns: EIV_Name feeds
        /// ContactName, EIV_Mobile feeds ContactMobile, EIV_email feeds EContractCode,
        /// EIV_CMNDNumber feeds ContactId and EIV_Position feeds RepPosition.
        /// </summary>
        [DataField(ColumnName = "EIV_Name", DefaultValue = "", DbType = "", Comment = "")]
        public string ContactName { get; set; }//Tên người đại diện Đơn vị khách hàng

        [DataField(ColumnName = "EIV_Mobile", DefaultValue = "", DbType = "", Comment = "")]
        public string ContactMobile { get; set; }//SĐT người đại diện Đơn vị khách hàng

        [DataField(ColumnName = "EIV_email", DefaultValue = "", DbType = "", Comment = "")]
        public string EContractCode { get; set; }//Email người đại diện Đơn vị khách hàng

        [DataField(ColumnName = "EIV_CMNDNumber", DefaultValue = "", DbType = "", Comment = "")]
        public string ContactId { get; set; }//Số CMND người đại diện Đơn vị khách hàng

        [DataField(ColumnName = "EIV_Position", DefaultValue = "", DbType = "", Comment = "")]
        public string RepPosition { get; set; }

        /// <summary>
        /// From PackageName down to ContractIssuerDate no property has a DataField. Of these,
        /// estatus, eContractAgentId, PackageStatus, ContractType, ContractStatus and
        /// EContractAgentStatus are non-nullable ints that default to 0, while PersonalIncomeTax
        /// and ContractIssuerDate are nullable.
        /// </summary>
        public string PackageName { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public string AgencyName { get; set; }
        public int estatus { get; set; }

        public int eContractAgentId { get; set; }
        public string EinvoiceCode { get; set; }
        public int? PersonalIncomeTax { get; set; }

        public int PackageStatus { get; set; }
        public int ContractType { get; set; }
        public int ContractStatus { get; set; }
        public int EContractAgentStatus { get; set; }
        public DateTime? ContractIssuerDate { get; set; }

        //20220130 - thêm trường mới
        [DataField(ColumnName = "TransferId", DefaultValue = "", DbType = "", Comment = "")]
        public string TransferId { get; set; }

        /// <summary>
        /// ContractParticipantsType is bound to a column here, while ContractModel declares an int?
        /// of the same name without a DataField.
        /// </summary>
        [DataField(ColumnName = "ContractParticipantsType", DefaultValue = "", DbType = "", Comment = "")]
        public int? ContractParticipantsType { get; set; }

        //20220801 - bảng lịch sử thanh toán
        public List<PaymentRecordsModel> PaymentRecords { get; set; }
    }
}
