/*
 * A document attached to one ExternalInvoiceRelatedProcess. It holds a title, number and date,
 * seller company fields and matching Cus-prefixed customer fields, a period, reasons, and before
 * and after text. It also keeps a status, separate seller and buyer sign dates, signed XML, a
 * report URL and audit stamps.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class ExternalInvoiceRelatedProcessDoc
    {
        public long Id { get; set; }
        /// <summary>
        /// ProcessID is a nullable long, matching the long Id of ExternalInvoiceRelatedProcess.
        /// </summary>
        public Nullable<long> ProcessID { get; set; }
        public string Title { get; set; }
        public string DocumentNo { get; set; }
        public Nullable<System.DateTime> Date { get; set; }
        public string CompanyName { get; set; }
        public string CompanyAddress { get; set; }
        public string CompanyTaxcode { get; set; }
        public string CompanyPhone { get; set; }
        public string CompanyRep { get; set; }
        public string RepPosition { get; set; }
        public string CusCompanyName { get; set; }
        public string CusCompanyAddress { get; set; }
        public string CusCompanyTaxcode { get; set; }
        public string CusCompanyPhone { get; set; }
        public string CusCompanyRep { get; set; }
        public string CusRepPosition { get; set; }
        public string Period { get; set; }
        public string Reasons { get; set; }
        public string Before { get; set; }
        public string After { get; set; }
        public string CompanyEmail { get; set; }
        public string ContractName { get; set; }
        public Nullable<int> Status { get; set; }
        /// <summary>
        /// The two sign dates are separate nullable values, so one side can be set while the other
        /// stays null.
        /// </summary>
        public Nullable<System.DateTime> SellerSignDate { get; set; }
        public Nullable<System.DateTime> BuyerSignDate { get; set; }
        public string SignedXML { get; set; }
        public string ReportURL { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        /// <summary>
        /// CusEmail sits after the audit fields, apart from the other Cus fields.
        /// </summary>
        public string CusEmail { get; set; }
    
        public virtual ExternalInvoiceRelatedProcess ExternalInvoiceRelatedProcess { get; set; }
    }
}
