/*
 * Plain carrier of message fields with no Schema or DataField attribute, so nothing here ties it
 * to a table. Every value is a string except NNhan, TTTNhan and AgencyId.
 */
namespace Einvoince.Domain
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    public partial class ErrorModel
    {      
        public string MTDiep { get; set; }
        public string MLoi { get; set; }
        public string Mta { get; set; }
        public string PBan { get; set; }
        public string MNNhan { get; set; }
        public string MNGui { get; set; }
        public string MTDTChieu { get; set; }
        public string MTDGoc { get; set; }
        /// <summary>
        /// NNhan and TTTNhan are non-nullable, so a new instance holds DateTime.MinValue and 0.
        /// </summary>
        public DateTime NNhan { get; set; }
        public int TTTNhan { get; set; }
        public string MLTDiep { get; set; }
        public string CustomerId { get; set; }
        public int? AgencyId { get; set; }
        public string Taxcode { get; set; }
        public string TDiep { get; set; }
        public string PrettyXML { get; set; }
    }
}
