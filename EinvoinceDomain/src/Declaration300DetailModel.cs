/*
 * Describes one invoice row of a declaration. It holds template code, symbol, number, date and
 * InvoiceID of the invoice, tax and status flags, and a ParentID pointing to the owning row. The
 * invoice date appears as a nullable DateTime, as InvoiceDateString and as InvoiceDateofInvoice,
 * and this class does not keep them in step.
 */
using System;
namespace Einvoince.Domain
{
    public class Declaration300DetailModel
    {
            /// <summary>
            /// ID is a long while ParentID is a plain int, so an unset parent reads 0.
            /// </summary>
            public long ID { get; set; }
            public string TemptCode { get; set; }
            public string Symbol { get; set; }
            public Nullable<int> InvoiceNumber { get; set; }
            public Nullable<System.DateTime> InvoiceDate { get; set; }
            public Nullable<long> InvoiceID { get; set; }
            public string TaxID { get; set; }
            public string Code { get; set; }
            public Nullable<int> InvoiceType { get; set; }
            public Nullable<int> InvoiceTypeType { get; set; }  // 1 = bang loai hoa don, 2 = bang list hoa thue co ban
            public Nullable<int> Type { get; set; }           // 0 = chi tiet, 1 = tong hop
            public string Note { get; set; }
            public int ParentID { get; set; }               // ID Bang cha
            public Nullable<int> Status { get; set; }
            public Nullable<int> IsAdjusted { get; set; }
            public Nullable<int> IsChange { get; set; }
            public string ContentInvoiceDelete { get; set; }
            public string InvoiceDateString { get; set; }
            /// <summary>
            /// STT is a non-nullable int and reads 0 until a caller numbers the rows.
            /// </summary>
            public int STT { get; set; }
            public int InvoiceStatus { get; set; }// tinh trang hoa don
            /// <summary>
            /// Because this is non-nullable, an unset value reads as DateTime.MinValue rather than
            /// null, unlike InvoiceDate above.
            /// </summary>
            public DateTime InvoiceDateofInvoice { get; set; }// ngay thang nba phat 
            public string Content { get; set; }
            /// <summary>
            /// CMTMTTien, StatusHD and MTLoi are nullable or strings, so each stays null until a
            /// status result is stored.
            /// </summary>
            public Nullable<int> CMTMTTien { get; set; }
            public Nullable<int> StatusHD { get; set; }
            public string MTLoi { get; set; }
    }
}
