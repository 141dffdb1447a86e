using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Notice in use for issuing invoices, with its template code, the type of the
    /// template's sample and the numbers left when it shares a licence (GeneralUsed).
    /// </summary>
    public class NoticeUsingModel
    {
        public int Id { get; set; }
        public int IvoiceTemptId { get; set; }
        public string IvoiceTemptCode { get; set; }
        public string Symbol { get; set; }
        public int FromNumber { get; set; }
        public int ToNumber { get; set; }
        public int CurrentNumber { get; set; }
        public int Number { get; set; }
        public int Type { get; set; }
        public int InvoiceType { get; set; }
        public int BrandId { get; set; }
        public int DeclarationId { get; set; }
        public Nullable<int> CustomerLicenseId { get; set; }
        public Nullable<int> CustomerLicenseQuantity { get; set; }
        public DateTime NoticeissuedDate { get; set; }
        public Nullable<int> LHHoa { get; set; }
        public string LKDLieu { get; set; }
        public int ToNumberGeneralUsed { get; set; }
        public int RemainNumberGeneralUsed { get; set; }
    }
}
