/*
 * Describes a certificate document declared against Webform_Certificate, with the string _id as
 * the primary key. It holds the serial number, certificate text, validity window, company name and
 * tax code, an access token, creator fields, status, request id, group and a list of History
 * entries. valid_from, valid_to and History.edit_date carry the Newtonsoft JsonConverter
 * attribute, so Json.NET reads and writes them through BinaryJsonConverter instead of its default
 * handling.
 */
namespace Einvoince.Domain
{
    using Einvoince.Utils.Common;
    using Einvoince.Domain.EO;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    [Schema(Name = "Webform_Certificate", PrimaryKey = "_id", IsIdentity = false, AutoIDColumnName = "", Comment = "")]
    public partial class HSMModel
    {
        [DataField(ColumnName = "_id", DefaultValue = "", DbType = "", IsPrimaryKey = true, Comment = "")]
        public string _id { get; set; }

        [DataField(ColumnName = "serialnumber", DefaultValue = "", DbType = "", Comment = "")]
        public string serialnumber { get; set; }

        [DataField(ColumnName = "certificate", DefaultValue = "", DbType = "", Comment = "")]
        public string certificate { get; set; }

        /// <summary>
        /// valid_from and valid_to are non-nullable DateTime values, so a missing value shows as
        /// DateTime.MinValue, not null.
        /// </summary>
        [DataField(ColumnName = "valid_from", DefaultValue = "", DbType = "", Comment = "")]
        [JsonConverter(typeof(BinaryJsonConverter<DateTime>))]
        public DateTime valid_from { get; set; }

        [DataField(ColumnName = "valid_to", DefaultValue = "", DbType = "", Comment = "")]
        [JsonConverter(typeof(BinaryJsonConverter<DateTime>))]
        public DateTime valid_to { get; set; }

        [DataField(ColumnName = "company_name", DefaultValue = "", DbType = "", Comment = "")]
        public string company_name { get; set; }

        [DataField(ColumnName = "taxcode", DefaultValue = "", DbType = "", Comment = "")]
        public string taxcode { get; set; }

        [DataField(ColumnName = "access_token", DefaultValue = "", DbType = "", Comment = "")]
        public string access_token { get; set; }

        [DataField(ColumnName = "create_id", DefaultValue = "", DbType = "", Comment = "")]
        public string create_id { get; set; }

        [DataField(ColumnName = "create_by", DefaultValue = "", DbType = "", Comment = "")]
        public string create_by { get; set; }

        /// <summary>
        /// status, request_id, __v and group are non-nullable ints that default to 0 when they are
        /// not set.
        /// </summary>
        [DataField(ColumnName = "status", DefaultValue = "", DbType = "", Comment = "")]
        public int status { get; set; }

        [DataField(ColumnName = "request_id", DefaultValue = "", DbType = "", Comment = "")]
        public int request_id { get; set; }

        [DataField(ColumnName = "__v", DefaultValue = "", DbType = "", Comment = "")]
        public int __v {get; set; }

        [DataField(ColumnName = "group", DefaultValue = "", DbType = "", Comment = "")]
        public int group { get; set; }

        /// <summary>
        /// history has no initializer, so it is null until it is assigned or read in.
        /// </summary>
        [DataField(ColumnName = "history", DefaultValue = "", DbType = "", Comment = "")]
        public List<History> history { get; set; }
    }

    public partial class History
    {
        /// <summary>
        /// edit_date is a long rather than a DateTime, and its converter is typed for long, unlike
        /// the converters on valid_from and valid_to.
        /// </summary>
        [DataField(ColumnName = "edit_date", DefaultValue = "", DbType = "", Comment = "")]
        [JsonConverter(typeof(BinaryJsonConverter<long>))]
        public long edit_date { get; set; }

        [DataField(ColumnName = "edit_status_desc", DefaultValue = "", DbType = "", Comment = "")]
        public string edit_status_desc { get; set; }

        [DataField(ColumnName = "edit_status", DefaultValue = "", DbType = "", Comment = "")]
        public int edit_status { get; set; }

        [DataField(ColumnName = "edit_name", DefaultValue = "", DbType = "", Comment = "")]
        public string edit_name { get; set; }

        [DataField(ColumnName = "edit_id", DefaultValue = "", DbType = "", Comment = "")]
        public string edit_id { get; set; }

        /// <summary>
        /// Each History entry carries its own string _id, separate from the _id of its parent
        /// HSMModel.
        /// </summary>
        [DataField(ColumnName = "_id", DefaultValue = "", DbType = "", Comment = "")]
        public string _id { get; set; }

    }
}
