/*
 * Holds a document record declared against EIV_External_Invoice_Related_Process_Doc, with a long
 * identity Id. It carries a title, document number and date, and matching blocks of details for
 * the company and for the customer, which use the Cus prefix. It also has a period, reasons,
 * before and after text, seller and buyer sign dates, signed XML, a report URL and audit columns.
 * ExternalInvoiceRelatedProcessModel holds a non-nullable long ProcessDocId of the same width as
 * this Id.
 */
namespace Einvoince.Domain
{
    using Einvoince.Domain.EO;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    [Schema(Name = "EIV_External_Invoice_Related_Process_Doc", PrimaryKey = "Id", IsIdentity = true, AutoIDColumnName = "Id", Comment = "")]
    public partial class ExternalInvoiceRelatedProcessDocModel
    {
        [DataField(ColumnName = "Id", DefaultValue = "", DbType = "Identity", IsPrimaryKey = true, Comment = "")]
        public long Id { get; set; }
        /// <summary>
        /// ProcessID is nullable, so a document row can exist without a process id.
        /// </summary>
        [DataField(ColumnName = "ProcessID", DefaultValue = "", DbType = "bigint", Comment = "")]
        public long? ProcessID { get; set; }
        [DataField(ColumnName = "Title", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string Title { get; set; }
        [DataField(ColumnName = "DocumentNo", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string DocumentNo { get; set; }
        [DataField(ColumnName = "Date", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? Date { get; set; }
        /// <summary>
        /// The Company fields and the Cus fields form two parallel sets of name, address, tax code,
        /// phone, representative and position; CompanyEmail and CusEmail complete these sets
        /// further down.
        /// </summary>
        [DataField(ColumnName = "CompanyName", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CompanyName { get; set; }
        [DataField(ColumnName = "CompanyAddress", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CompanyAddress { get; set; }
        [DataField(ColumnName = "CompanyTaxcode", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CompanyTaxcode { get; set; }
        [DataField(ColumnName = "CompanyPhone", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CompanyPhone { get; set; }
        [DataField(ColumnName = "CompanyRep", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CompanyRep { get; set; }
        [DataField(ColumnName = "RepPosition", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string RepPosition { get; set; }
        [DataField(ColumnName = "CusCompanyName", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CusCompanyName { get; set; }
        [DataField(ColumnName = "CusCompanyAddress", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CusCompanyAddress { get; set; }
        [DataField(ColumnName = "CusCompanyTaxcode", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CusCompanyTaxcode { get; set; }
        [DataField(ColumnName = "CusCompanyPhone", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CusCompanyPhone { get; set; }
        [DataField(ColumnName = "CusCompanyRep", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CusCompanyRep { get; set; }
        [DataField(ColumnName = "CusRepPosition", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CusRepPosition { get; set; }
        [DataField(ColumnName = "Period", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string Period { get; set; }
        [DataField(ColumnName = "Reasons", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string Reasons { get; set; }
        /// <summary>
        /// Before and After are nvarchar(max) strings, so each holds text of any length, and this
        /// class imposes no structure on it.
        /// </summary>
        [DataField(ColumnName = "Before", DefaultValue = "", DbType = "nvarchar(max)", Comment = "")]
        public string Before { get; set; }
        [DataField(ColumnName = "After", DefaultValue = "", DbType = "nvarchar(max)", Comment = "")]
        public string After { get; set; }
        [DataField(ColumnName = "CompanyEmail", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CompanyEmail { get; set; }
        [DataField(ColumnName = "ContractName", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string ContractName { get; set; }
        [DataField(ColumnName = "Status", DefaultValue = "", DbType = "int", Comment = "")]
        public int? Status { get; set; }
        /// <summary>
        /// SellerSignDate and BuyerSignDate are separate nullable dates, so either one can be
        /// absent while the other is set.
        /// </summary>
        [DataField(ColumnName = "SellerSignDate", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? SellerSignDate { get; set; }
        [DataField(ColumnName = "BuyerSignDate", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? BuyerSignDate { get; set; }
        /// <summary>
        /// SignedXML is nvarchar(max), while ReportURL below is capped at nvarchar(500).
        /// </summary>
        [DataField(ColumnName = "SignedXML", DefaultValue = "", DbType = "nvarchar(max)", Comment = "")]
        public string SignedXML { get; set; }
        [DataField(ColumnName = "ReportURL", DefaultValue = "", DbType = "nvarchar(500)", Comment = "")]
        public string ReportURL { get; set; }
        /// <summary>
        /// CreateBy and ModifiedBy are nullable int ids and their dates are nullable too, so the
        /// audit fields may be empty on a row.
        /// </summary>
        [DataField(ColumnName = "CreateBy", DefaultValue = "", DbType = "int", Comment = "")]
        public int? CreateBy { get; set; }
        [DataField(ColumnName = "CreateDate", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? CreateDate { get; set; }
        [DataField(ColumnName = "ModifiedBy", DefaultValue = "", DbType = "int", Comment = "")]
        public int? ModifiedBy { get; set; }
        [DataField(ColumnName = "ModifiedDate", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? ModifiedDate { get; set; }
        /// <summary>
        /// CusEmail is declared last, apart from the other Cus columns.
        /// </summary>
        [DataField(ColumnName = "CusEmail", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string CusEmail { get; set; }
    }
}
