using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Row of the summary-table (BTHDLieu, form 01/TH-HDDT) report: the summary
    /// header joined with one of its product lines, and the status as text.
    /// </summary>
    public class ReportBTHDLModel
    {
        public int ID400 { get; set; }
        public int SBTHDLieu { get; set; }
        public string LKDLieu { get; set; }
        public string KDLieu { get; set; }
        public int LDau { get; set; }
        public Nullable<int> BSLThu { get; set; }
        public System.DateTime NLap { get; set; }
        public int Status { get; set; }
        public string MTLoi { get; set; }
        public string LKDLDChinh { get; set; }
        public string KDLDChinh { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string Unit { get; set; }
        public Nullable<double> Number { get; set; }
        public decimal? TotalMoney { get; set; }
        public int? Tax { get; set; }
        public decimal? AmountTax { get; set; }
        public decimal? TotalMoneyAfterTax { get; set; }
        public string strStatus { get; set; }
    }
}
