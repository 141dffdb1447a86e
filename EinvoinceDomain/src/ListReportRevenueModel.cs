/*
 * Groups revenue report rows under one company name and tax code; the list is null until assigned.
 */
using System.Collections.Generic;

namespace Einvoince.Domain
{
    public class ListReportRevenueModel
    {
        public string CompanyName { get; set; }
        public string CompanyTaxcode { get; set; }
        public List<ReportRevenueModel> ReportRevenue { get; set; }
    }

}
