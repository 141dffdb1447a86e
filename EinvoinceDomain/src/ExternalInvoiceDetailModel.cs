/*
 * One line item of an external invoice, declared against EIV_External_Invoice_Detail with Id as
 * the identity key. It holds the product code, name and unit, the quantity, price and discount,
 * the tax, and the totals before and after tax. ExternalInvoiceId is a non-nullable int, and
 * ExternalInvoiceModel collects these objects in its Details list.
 */
namespace Einvoince.Domain
{
    using Einvoince.Domain.EO;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    [Schema(Name = "EIV_External_Invoice_Detail", PrimaryKey = "Id", IsIdentity = true, AutoIDColumnName = "Id", Comment = "")]
    public partial class ExternalInvoiceDetailModel
    {
        [DataField(ColumnName = "Id", DefaultValue = "", DbType = "Identity", IsPrimaryKey = true, Comment = "")]
        public int Id { get; set; }
        [DataField(ColumnName = "ProductCode", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string ProductCode { get; set; }
        [DataField(ColumnName = "ProductName", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string ProductName { get; set; }
        [DataField(ColumnName = "Unit", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string Unit { get; set; }
        /// <summary>
        /// Number is a double tagged float, while the money fields are decimals tagged money, so
        /// multiplying Number by Price in C# needs an explicit conversion.
        /// </summary>
        [DataField(ColumnName = "Number", DefaultValue = "", DbType = "float", Comment = "")]
        public double? Number { get; set; }
        [DataField(ColumnName = "Price", DefaultValue = "", DbType = "money", Comment = "")]
        public decimal? Price { get; set; }
        [DataField(ColumnName = "Discount", DefaultValue = "", DbType = "money", Comment = "")]
        public decimal? Discount { get; set; }
        [DataField(ColumnName = "TotalMoney", DefaultValue = "", DbType = "money", Comment = "")]
        public decimal? TotalMoney { get; set; }
        /// <summary>
        /// Tax is a decimal with DbType Decimal rather than money, unlike AmountTax beside it.
        /// </summary>
        [DataField(ColumnName = "Tax", DefaultValue = "", DbType = "Decimal", Comment = "")]
        public decimal? Tax { get; set; }
        [DataField(ColumnName = "AmountTax", DefaultValue = "", DbType = "money", Comment = "")]
        public decimal? AmountTax { get; set; }
        [DataField(ColumnName = "TotalMoneyAfterTax", DefaultValue = "", DbType = "money", Comment = "")]
        public decimal? TotalMoneyAfterTax { get; set; }
        /// <summary>
        /// ExternalInvoiceId is non-nullable, so a line that is never given a parent id keeps 0.
        /// </summary>
        [DataField(ColumnName = "ExternalInvoiceId", DefaultValue = "", DbType = "int", Comment = "")]
        public int ExternalInvoiceId { get; set; }
        [DataField(ColumnName = "Type", DefaultValue = "", DbType = "int", Comment = "")]
        public int? Type { get; set; }
    }
}
