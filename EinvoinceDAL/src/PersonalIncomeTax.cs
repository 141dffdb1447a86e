/*
 * Maps one PersonalIncomeTax row with its identifiers, party details, amounts, status fields,
 * signed XML and adjust, change, cancel and explanation data. It links to at most one
 * PersonIncomeTaxNoticeIssued through a navigation, next to a nullable NoticeissuedId, and it owns
 * a collection of DeclarationPIT11Detail rows. Most columns are nullable, so code that reads them
 * must handle missing values.
 */
namespace Einvoince.DAL
{
    using System;
    using System.Collections.Generic;
    
    public partial class PersonalIncomeTax
    {
        /// <summary>
        /// The DeclarationPIT11Detail collection starts empty, so a new row can take detail rows
        /// before it is saved without a null check.
        /// </summary>
        public PersonalIncomeTax()
        {
            this.DeclarationPIT11Detail = new HashSet<DeclarationPIT11Detail>();
        }
    
        /// <summary>
        /// Id is a long, while NoticeissuedId, CustomerId and BranchId are ints. Id values must not
        /// be narrowed into int variables.
        /// </summary>
        public long Id { get; set; }
        public Nullable<int> NoticeissuedId { get; set; }
        public int Status { get; set; }
        public int StatusHD { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public Nullable<int> BranchId { get; set; }
        public string GuideId { get; set; }
        public string GuideCode { get; set; }
        public string Notes { get; set; }
        public string Email { get; set; }
        public Nullable<System.DateTime> SentMailDate { get; set; }
        public string CreateByName { get; set; }
        public string Pban { get; set; }
        public string THDon { get; set; }
        public string MSCTu { get; set; }
        public string KHCTu { get; set; }
        public Nullable<int> SCTu { get; set; }
        public Nullable<System.DateTime> NLap { get; set; }
        public Nullable<int> TCCTu { get; set; }
        public Nullable<int> LCTCLQuan { get; set; }
        public string KHMSCTCLQuan { get; set; }
        public string KHCTCLQuan { get; set; }
        public Nullable<int> SCTCLQuan { get; set; }
        public Nullable<System.DateTime> NLCTCLQuan { get; set; }
        public string GChu { get; set; }
        public string TCTen { get; set; }
        public string TCMST { get; set; }
        public string TCDChi { get; set; }
        public string TCSDThoai { get; set; }
        public string NNTTen { get; set; }
        public string NNTMST { get; set; }
        public string NNTDChi { get; set; }
        public string NNTQTich { get; set; }
        public Nullable<int> NNTCNCTru { get; set; }
        public string NNTCMND { get; set; }
        public Nullable<System.DateTime> NNTNgCCMND { get; set; }
        public string NNTNCCMND { get; set; }
        public string NNTSDThoai { get; set; }
        public string NNTDCTDTu { get; set; }
        /// <summary>
        /// The amount fields are Nullable&lt;decimal&gt;, and C# lifted arithmetic returns null
        /// when any operand is null. KTNhap 100 plus a null TTNCThue therefore gives null, not 100,
        /// unless callers use GetValueOrDefault or ??.
        /// </summary>
        public Nullable<decimal> KTNhap { get; set; }
        public Nullable<int> Thang { get; set; }
        public Nullable<int> Nam { get; set; }
        public Nullable<decimal> TTNCThue { get; set; }
        public Nullable<decimal> TTNTThue { get; set; }
        public Nullable<decimal> SThue { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<System.DateTime> UpdateDate { get; set; }
        public Nullable<decimal> BHiemBatBuoc { get; set; }
        public string SignedXML { get; set; }
        public string MTLoi { get; set; }
        public Nullable<System.DateTime> DateStatusDK { get; set; }
        public string IvoiceUrl { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> CancelledDate { get; set; }
        public string CancelledReason { get; set; }
        public Nullable<int> CancelledBy { get; set; }
        public string Thangs { get; set; }
        public string TKTNhap { get; set; }
        public Nullable<decimal> STNCDNhan { get; set; }
        public string DocumentCode { get; set; }
        /// <summary>
        /// IsAdjusted and IsChange are nullable ints, so null, 0 and any other value are distinct
        /// states. Tests on them must compare against an explicit value.
        /// </summary>
        public Nullable<int> IsAdjusted { get; set; }
        public Nullable<System.DateTime> AdjustedDate { get; set; }
        public Nullable<long> PITAdjustedId { get; set; }
        public Nullable<long> PITChangeId { get; set; }
        public Nullable<int> IsChange { get; set; }
        public Nullable<System.DateTime> ChangedDate { get; set; }
        public string CusDocTemptCode { get; set; }
        public string UrlPITDelete { get; set; }
        /// <summary>
        /// IsSS is a nullable bool, so an if statement must write it as IsSS == true, which treats
        /// null the same as false.
        /// </summary>
        public Nullable<bool> IsSS { get; set; }
        public string ContentPITExplanation { get; set; }
        public Nullable<System.DateTime> ExplanationDate { get; set; }
        public string Img2 { get; set; }
    
        /// <summary>
        /// This navigation stays null on a loaded row unless Include, explicit loading or a
        /// lazy-loading proxy fills it.
        /// </summary>
        public virtual PersonIncomeTaxNoticeIssued PersonIncomeTaxNoticeIssued { get; set; }
        public virtual ICollection<DeclarationPIT11Detail> DeclarationPIT11Detail { get; set; }
    }
}
