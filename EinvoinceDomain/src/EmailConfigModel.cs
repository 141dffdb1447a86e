/*
 * Holds a mail configuration row declared against EINVOICE_EMAIL_CONFIG, with Id as the identity
 * primary key. It stores the server, port, sender address and account credentials, a Title and a
 * Containt body, Type and MailType, an optional CustomerId and the usual create and modify audit
 * columns. Every property has a DataField, and apart from Id none of them sets a DbType.
 */
namespace Einvoince.Domain
{
    using Einvoince.Domain.EO;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    [Schema(Name = "EINVOICE_EMAIL_CONFIG", PrimaryKey = "Id", IsIdentity = true, AutoIDColumnName = "Id", Comment = "")]
    public partial class EmailConfigModel
    {
        [DataField(ColumnName = "Id", DefaultValue = "", DbType = "Identity", IsPrimaryKey = true, Comment = "")]
        public int Id { get; set; }

        
        [DataField(ColumnName = "ServerMail", DefaultValue = "", DbType = "", Comment = "")]
        public string ServerMail { get; set; }
        /// <summary>
        /// Port is nullable, so a row can exist without a port, and readers must handle null rather
        /// than expect 0.
        /// </summary>
        [DataField(ColumnName = "Port", DefaultValue = "", DbType = "", Comment = "")]       
        public int? Port { get; set; }
        [DataField(ColumnName = "Email", DefaultValue = "", DbType = "", Comment = "")]
        public string Email { get; set; }
        [DataField(ColumnName = "AccountEmail", DefaultValue = "", DbType = "", Comment = "")]        
        public string AccountEmail { get; set; }
        /// <summary>
        /// PasswordEmail is a plain string property, and nothing in this class changes its value
        /// before it reaches the column.
        /// </summary>
        [DataField(ColumnName = "PasswordEmail", DefaultValue = "", DbType = "", Comment = "")]
        public string PasswordEmail { get; set; }
        /// <summary>
        /// Type and MailType are separate string columns, and this class puts no constraint on what
        /// either one holds.
        /// </summary>
        [DataField(ColumnName = "Type", DefaultValue = "", DbType = "", Comment = "")]       
        public string Type { get; set; }
        /// <summary>
        /// CustomerId is nullable, so a configuration row may carry no customer id.
        /// </summary>
        [DataField(ColumnName = "CustomerId", DefaultValue = "", DbType = "", Comment = "")]
        public int? CustomerId { get; set; }
        [DataField(ColumnName = "Title", DefaultValue = "", DbType = "", Comment = "")]
        public string Title { get; set; }
        [DataField(ColumnName = "Containt", DefaultValue = "", DbType = "", Comment = "")]        
        public string Containt { get; set; }
        [DataField(ColumnName = "MailType", DefaultValue = "", DbType = "", Comment = "")]        
        public string MailType { get; set; }        
        [DataField(ColumnName = "CreateDate", DefaultValue = "", DbType = "", Comment = "")]
        public DateTime? CreateDate { get; set; }
        [DataField(ColumnName = "CreateBy", DefaultValue = "", DbType = "", Comment = "")]
        public int? CreateBy { get; set; }
        [DataField(ColumnName = "ModifiedBy", DefaultValue = "", DbType = "", Comment = "")]
        public int? ModifiedBy { get; set; }
        [DataField(ColumnName = "ModifiedDate", DefaultValue = "", DbType = "", Comment = "")]
        public DateTime? ModifiedDate { get; set; }

    }
}
