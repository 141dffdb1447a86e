using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Personal-income-tax withholding document (chung tu khau tru thue TNCN): the
    /// PersonalIncomeTax columns that callers use, the signing date and the signed XML.
    /// </summary>
    public class PersonalIncomeTaxModel
    {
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
        public Nullable<decimal> KTNhap { get; set; }
        public string Thangs { get; set; }
        public Nullable<int> Nam { get; set; }
        public Nullable<decimal> TTNCThue { get; set; }
        public Nullable<decimal> TTNTThue { get; set; }
        public Nullable<decimal> SThue { get; set; }
        public Nullable<decimal> BHiemBatBuoc { get; set; }
        public string TKTNhap { get; set; }
        public Nullable<decimal> STNCDNhan { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<System.DateTime> UpdateDate { get; set; }
        public string IvoiceUrl { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> CancelledDate { get; set; }
        public string CancelledReason { get; set; }
        public Nullable<int> CancelledBy { get; set; }
        public string DocumentCode { get; set; }
        public Nullable<int> IsAdjusted { get; set; }
        public Nullable<System.DateTime> AdjustedDate { get; set; }
        public Nullable<long> PITAdjustedId { get; set; }
        public Nullable<long> PITChangeId { get; set; }
        public Nullable<int> IsChange { get; set; }
        public Nullable<System.DateTime> ChangedDate { get; set; }
        public string CusDocTemptCode { get; set; }
        public string UrlPITDelete { get; set; }
        public Nullable<bool> IsSS { get; set; }
        public string ContentPITExplanation { get; set; }
        public Nullable<System.DateTime> ExplanationDate { get; set; }
        public string Img2 { get; set; }
        public Nullable<DateTime> DateOfSign { get; set; }
        public string SignXmlFile { get; set; }
    }
}
