/*
 * Holds a registration declaration: taxpayer identity and contact strings, a creation date and
 * many integer flags. It also holds the attached CertificateModel entries and
 * DelegateDeclarationModel rows, along with registration status, error text, XML and audit fields.
 * The integer flags from HThuc to CTu are non-nullable and read 0 when unset. Among them only
 * LDKUNhiem is a nullable int.
 */
using System;
using System.Collections.Generic;
namespace Einvoince.Domain
{
    public class DeclarationModel
    {
        /// <summary>
        /// Certs starts as an empty list but Delegates is left null, so code reading Delegates must
        /// handle null.
        /// </summary>
        public DeclarationModel()
        {
            this.Certs = new List<CertificateModel>();
        }
        public int Id { get; set; }
        public int CustomerId { get; set; }
        public string MSo { get; set; }
        public string Ten { get; set; }
        public int HThuc { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        public string CQTQLy { get; set; }
        public string MCQTQLy { get; set; }
        public string NLHe { get; set; }
        public string DCLHe { get; set; }
        public string DCTDTu { get; set; }
        public string DTLHe { get; set; }
        public string DDanh { get; set; }
        /// <summary>
        /// NLap is a non-nullable DateTime and reads DateTime.MinValue when unset. NLapString is
        /// kept separately and is not derived from it.
        /// </summary>
        public DateTime NLap { get; set; }
        public int CMa { get; set; }
        public int KCMa { get; set; }
        public int NNTDBKKhan { get; set; }
        public int NNTKTDNUBND { get; set; }
        public int CDLTTDCQT { get; set; }
        public int CDLQTCTN { get; set; }
        public int CDDu { get; set; }
        public int CBTHop { get; set; }
        public int HDGTGT { get; set; }
        public int HDBHang { get; set; }
        public int HDBTSCong { get; set; }
        public int HDBHDTQGia { get; set; }
        public int HDKhac { get; set; }
        public int CTu { get; set; }
        public int? LDKUNhiem { get; set; }
        public List<CertificateModel> Certs { get; set; }
        public List<DelegateDeclarationModel> Delegates { get; set; }
        public string DeclarationNo { get; set; }
        public string NLapString { get; set; }
        /// <summary>
        /// Status is a plain int defaulting to 0, while StatusDK and DateStatusDK are nullable and
        /// stay null until a registration result is stored.
        /// </summary>
        public int Status { get; set; }
        public Nullable<int> StatusDK { get; set; }
        public Nullable<System.DateTime> DateStatusDK { get; set; }
        public string DateStatusDKString { get; set; }
        public string MTLoi { get; set; }
        public string XML { get; set; }
        public Nullable<int> CMTMTTien { get; set; }
        public string MCCQT { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        #region Phan trang
        /// <summary>
        /// These are paging totals for list results, repeated on each declaration instance.
        /// </summary>
        public int TotalDeclares { get; set; }
        public int TotalPages { get; set; }
        #endregion
    }
}
