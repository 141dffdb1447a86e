/*
 * Two shapes of one export record. ExportReportModel is declared against EINVOICE_EXPORTREPORT,
 * with Id as a non-identity primary key and a DataField on each property. ExportReport holds the
 * same nine values in private backing fields and carries no attributes. The first six setters of
 * ExportReport return early when the incoming value equals the stored one, while SearchUsingOR,
 * RecPerPage and PageIndex assign directly.
 */
namespace Einvoince.Domain
{
    using Einvoince.Domain.EO;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    [Schema(Name = "EINVOICE_EXPORTREPORT", PrimaryKey = "Id", IsIdentity = false, AutoIDColumnName = "", Comment = "")]
    public partial class ExportReportModel
    {
        /// <summary>
        /// IsIdentity is false and AutoIDColumnName is empty on the Schema, and nothing in this
        /// class assigns Id, so it stays null until a caller sets it.
        /// </summary>
        [DataField(ColumnName = "Id", DefaultValue = "", DbType = "long", IsPrimaryKey = true, Comment = "")]       
        public long? Id { get; set; }
        [DataField(ColumnName = "CustomerId", DefaultValue = "", DbType = "int", Comment = "")]       
        public int? CustomerId { get; set; }
        /// <summary>
        /// The property is lower-case status while its column is Status; in the same way, Types
        /// maps to the column Type.
        /// </summary>
        [DataField(ColumnName = "Status", DefaultValue = "", DbType = "nvarchar", Comment = "")]
        public string status { get; set; }
        [DataField(ColumnName = "PathFile", DefaultValue = "", DbType = "nvarchar(max)", Comment = "")]
        public string PathFile { get; set; }
        [DataField(ColumnName = "CreateDate", DefaultValue = "", DbType = "Datetime", Comment = "")]
        public DateTime? CreateDate { get; set; }
        [DataField(ColumnName = "Type", DefaultValue = "", DbType = "nvarchar(50)", Comment = "")]
        public string Types { get; set; }
        /// <summary>
        /// SearchUsingOR, RecPerPage and PageIndex are nullable, so a stored request can leave any
        /// of them unset as null.
        /// </summary>
        [DataField(ColumnName = "SearchUsingOR", DefaultValue = "", DbType = "Bool", Comment = "")]
        public bool? SearchUsingOR { get; set; }
        [DataField(ColumnName = "RecPerPage", DefaultValue = "", DbType = "Int", Comment = "")]
        public int? RecPerPage { get; set; }
        [DataField(ColumnName = "PageIndex", DefaultValue = "", DbType = "Int", Comment = "")]
        public int? PageIndex { get; set; }
    }

    public class ExportReport
    {
        private long? _Id;
        private int? _CustomerId;
        private string _status;
        private string _PathFile;
        private DateTime? _CreateDate;
        private string _Types;
        private bool? _SearchUsingOR;
        private int? _RecPerPage;
        private int? _PageIndex;

        public long? Id
        {
            get { return _Id; }
            set
            {
                // For nullable types, == is true when both sides are null or both hold equal
                // values. So setting Id from null to null, or from 7 to 7, returns without
                // assigning, while setting it from 7 to 8 stores 8.
                if (_Id == value) return;
                _Id = value;
            }
        }

        public int? CustomerId
        {
            get { return _CustomerId; }
            set
            {
                if (_CustomerId == value) return;
                _CustomerId = value;
            }
        }

        public string status
        {
            get { return _status; }
            set
            {
                // String == compares text, so assigning a different instance with the same
                // characters leaves the stored reference unchanged.
                if (_status == value) return;
                _status = value;
            }
        }

        public string PathFile
        {
            get { return _PathFile; }
            set
            {
                if (_PathFile == value) return;
                _PathFile = value;
            }
        }

        public DateTime? CreateDate
        {
            get { return _CreateDate; }
            set
            {
                if (_CreateDate == value) return;
                _CreateDate = value;
            }
        }

        public string Types
        {
            get { return _Types; }
            set
            {
                if (_Types == value) return;
                _Types = value;
            }
        }

        public bool? SearchUsingOR
        {
            get { return _SearchUsingOR; }
            // This setter has no equality guard, so the value is stored on every set.
            set { _SearchUsingOR = value; }
        }

        public int? RecPerPage
        {
            get { return _RecPerPage; }
            set { _RecPerPage = value; }
        }

        public int? PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }
    }
}
