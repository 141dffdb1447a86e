/*
 * Holds a personal income tax registration declaration. It is shaped like DeclarationModel but has
 * a CCu field, its own set of integer flags and no delegate list. Status, StatusDK, HThuc, NLap
 * and every flag are nullable here, so unset values read as null rather than 0 or
 * DateTime.MinValue. It records the change time in UpdateDate while ModifiedBy holds the user, and
 * it also carries paging totals and attached certificates.
 */
using System;
using System.Collections.Generic;
namespace Einvoince.Domain
{
    public class DeclarationPersonalIncomeTaxModel
    {
        /// <summary>
        /// Certs starts as an empty list so certificates can be added without a null check.
        /// </summary>
        public DeclarationPersonalIncomeTaxModel()
        {
            this.Certs = new List<CertificateModel>();
        }
        public int Id { get; set; }
        public int CustomerId { get; set; }
        public string DeclarationNo { get; set; }
        public string MSo { get; set; }
        public string Ten { get; set; }
        public Nullable<int> HThuc { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        public string CQTQLy { get; set; }
        public string MCQTQLy { get; set; }
        public string NLHe { get; set; }
        public string DCLHe { get; set; }
        public string DCTDTu { get; set; }
        public string DTLHe { get; set; }
        public string CCu { get; set; }
        public string DDanh { get; set; }
        public Nullable<System.DateTime> NLap { get; set; }
        public Nullable<int> TCCNPHanh { get; set; }
        public Nullable<int> TPHanh { get; set; }
        public Nullable<int> TQTCCCap { get; set; }
        public Nullable<int> CTTDTu { get; set; }
        public Nullable<int> CDVCong { get; set; }
        public Nullable<int> HTUDTToan { get; set; }
        public Nullable<int> TCCCDVu { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> StatusDK { get; set; }
        public string XML { get; set; }
        public Nullable<System.DateTime> DateStatusDK { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<System.DateTime> UpdateDate { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public string DateStatusDKString { get; set; }
        public string NLapString { get; set; }
        public string MTLoi { get; set; }
        #region Phan trang
        /// <summary>
        /// These are paging totals for list results, repeated on each declaration instance.
        /// </summary>
        public int TotalDeclares { get; set; }
        public int TotalPages { get; set; }
        #endregion
        public List<CertificateModel> Certs { get; set; }
    }
}
