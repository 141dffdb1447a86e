/*
 * Records one Action code by UserId on a TaxCode at a given Date, with Reason, Document and Result
 * text. All the int and date fields are non-nullable.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class LogProcess
    {
        public int Id { get; set; }
        public int Action { get; set; }
        public System.DateTime Date { get; set; }
        public string Reason { get; set; }
        public string Document { get; set; }
        public int UserId { get; set; }
        public string Result { get; set; }
        public string TaxCode { get; set; }
    }
}
