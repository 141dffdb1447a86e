/*
 * Holds a pairing between an external invoice and a related one, declared against
 * EIV_External_Invoice_Related_Process with a long identity Id. Template code, symbol, number,
 * status and date appear once for the invoice, then again with a Related prefix for the other
 * invoice. ProcessDocId holds the id of an ExternalInvoiceRelatedProcessDocModel. TotalResult and
 * TotalPages carry no DataField.
 */
namespace Einvoince.Domain
{
    using Einvoince.Domain.EO;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    [Schema(Name = "EIV_External_Invoice_Related_Process", PrimaryKey = "Id", IsIdentity = true, AutoIDColumnName = "Id", Comment = "")]
    public partial class ExternalInvoiceRelatedProcessModel
    {
        [DataField(ColumnName = "Id", DefaultValue = "", DbType = "Identity", IsPrimaryKey = true, Comment = "")]
        public long Id { get; set; }
        /// <summary>
        /// InvoiceId is a long?, and its column name is spelled InvoiceID with capital letters.
        /// </summary>
        [DataField(ColumnName = "InvoiceID", DefaultValue = "", DbType = "Identity", IsPrimaryKey = false, Comment = "")]
        public long? InvoiceId { get; set; }
        [DataField(ColumnName = "TemptCode", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string TemptCode { get; set; }
        [DataField(ColumnName = "Symbol", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string Symbol { get; set; }
        [DataField(ColumnName = "InvoiceNumber", DefaultValue = "", DbType = "int", Comment = "")]
        public int? InvoiceNumber { get; set; }
        [DataField(ColumnName = "InvoiceStatus", DefaultValue = "", DbType = "int", Comment = "")]
        public int? InvoiceStatus { get; set; }
        [DataField(ColumnName = "DateofInvoice", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? DateofInvoice { get; set; }
        /// <summary>
        /// RelatedInvoiceId is a long? tagged bigint, matching the RelatedInvoiceId column on
        /// ExternalInvoiceModel.
        /// </summary>
        [DataField(ColumnName = "RelatedInvoiceId", DefaultValue = "", DbType = "bigint", Comment = "")]
        public long? RelatedInvoiceId { get; set; }
        [DataField(ColumnName = "RelatedTemptCode", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string RelatedTemptCode { get; set; }
        [DataField(ColumnName = "RelatedSymbol", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string RelatedSymbol { get; set; }
        [DataField(ColumnName = "RelatedInvoiceNumber", DefaultValue = "", DbType = "int", Comment = "")]
        public int? RelatedInvoiceNumber { get; set; }
        [DataField(ColumnName = "RelatedInvoiceStatus", DefaultValue = "", DbType = "int", Comment = "")]
        public int? RelatedInvoiceStatus { get; set; }
        [DataField(ColumnName = "RelatedDateofInvoice", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? RelatedDateofInvoice { get; set; }
        [DataField(ColumnName = "CustomerID", DefaultValue = "", DbType = "int", Comment = "")]
        public int? CustomerID { get; set; }
        [DataField(ColumnName = "Status", DefaultValue = "", DbType = "int", Comment = "")]
        public int? Status { get; set; }
        [DataField(ColumnName = "Content", DefaultValue = "", DbType = "bigint", Comment = "")]
        public string Content { get; set; }
        [DataField(ColumnName = "CreateBy", DefaultValue = "", DbType = "int", Comment = "")]
        public int? CreateBy { get; set; }
        [DataField(ColumnName = "CreateDate", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? CreateDate { get; set; }
        [DataField(ColumnName = "ModifiedBy", DefaultValue = "", DbType = "int", Comment = "")]
        public int? ModifiedBy { get; set; }
        [DataField(ColumnName = "ModifiedDate", DefaultValue = "", DbType = "datetime", Comment = "")]
        public DateTime? ModifiedDate { get; set; }
        /// <summary>
        /// ProcessDocId is a non-nullable long, so an unset value is 0 rather than null, while
        /// ExternalInvoiceRelatedProcessDocModel's Id is a long identity.
        /// </summary>
        [DataField(ColumnName = "ProcessDocId", DefaultValue = "", DbType = "bigint", Comment = "")]
        public long ProcessDocId { get; set; }
        /// <summary>
        /// InvoiceStatusHD sits beside InvoiceStatus as a second status field for the invoice,
        /// mirroring StatusHD and Status on ExternalInvoiceModel.
        /// </summary>
        [DataField(ColumnName = "InvoiceStatusHD", DefaultValue = "", DbType = "int", Comment = "")]
        public int? InvoiceStatusHD { get; set; }
        /// <summary>
        /// TotalResult and TotalPages have no DataField and default to 0.
        /// </summary>
        public int TotalResult { get; set; }
        public int TotalPages { get; set; }
    }
}
