/*
 * Holds one monitored message: header codes, the body in TDiep, and node fields read from its
 * content. Id is read-only and returns MTDiep, so the two always agree, and Id is set by setting
 * MTDiep.
 */
using System;

namespace Einvoince.Domain
{
    public class MessageMonitor100Model
    {
        public string Id
        {
            get { return this.MTDiep; }
        }
        public string MNNhan { get; set; }

        public string MNGui { get; set; }

        public string MLTDiep { get; set; }

        public string MTDiep { get; set; }

        public string MTDGoc { get; set; }

        public string TDiep { get; set; }

        public string MST { get; set; }

        /// <summary>
        /// Neither field is nullable. Unset, Date is DateTime.MinValue and AgencyId is 0.
        /// </summary>
        public DateTime Date { get; set; }

        public int AgencyId { get; set; }


        //NODE DIỄN GIẢI
        public string NNhan { get; set; }

        public string NGui { get; set; }

        public string MSo { get; set; }

        /// <summary>
        /// Content tags
        /// </summary>
        public string Ten { get; set; }

        /// <summary>
        /// Content tags
        /// </summary>
        public string TNNT { get; set; }

        public string CQTQLy { get; set; }

        public string MCQTQLy { get; set; }

        /// <summary>
        /// Nullable, so a missing value is null rather than false.
        /// </summary>
        public bool? CMa { get; set; }

        /// <summary>
        /// A plain int, so an unset value reads 0.
        /// </summary>
        public int THop { get; set; }

        public string MTa { get; set; }
    }
}
