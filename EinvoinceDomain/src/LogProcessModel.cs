/*
 * Defines two flat records: a processing log entry with both a numeric action and its string form,
 * and an inquiry with type, status, contact details and optional creation and processing dates.
 */
using System;

namespace Einvoince.Domain
{
    // Summary:
    //     Kết quả trả về khi xử lý hóa đơn
    public class LogProcessModel
    {
        public int Id { get; set; }
        /// <summary>
        /// Action and strAction are separate properties; nothing keeps the text in step with the
        /// number.
        /// </summary>
        public int Action { get; set; }
        public string strAction { get; set; }
        public DateTime Date { get; set; }
        public string Reason { get; set; }
        public string Document { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string Result { get; set; }
        public string TaxCode { get; set; }
    }
    public class InquiryModel
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public int Status { get; set; }
        public string Reason { get; set; }
        public string Document { get; set; }
        public string Phonenumber { get; set; }
        public string Name { get; set; }
        public string TaxCode { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? ProcessDate { get; set; }
    }
}
