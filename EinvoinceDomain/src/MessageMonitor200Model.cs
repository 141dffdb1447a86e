/*
 * Holds one monitored message with the same header and content fields as MessageMonitor100Model.
 * It adds THHon, KHHDon, SHDon, NLap, MCCQT and the MTLoi field. Id is read-only and returns
 * MTDiep, so the two always agree.
 */
using System;

namespace Einvoince.Domain
{
    public class MessageMonitor200Model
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

        public string THHon { get; set; }

        public string KHHDon { get; set; }

        /// <summary>
        /// Held as a string, unlike the int invoice numbers on other models, so a value with
        /// leading zeros keeps them.
        /// </summary>
        public string SHDon { get; set; }

        /// <summary>
        /// Nullable, unlike Date, so a missing value stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? NLap { get; set; }

        public string MCCQT { get; set; }

        public string MST { get; set; }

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

        public int THop { get; set; }

        public string MTa { get; set; }

        public string MTLoi { get; set; }
    }
}
