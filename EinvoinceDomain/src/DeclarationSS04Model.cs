/*
 * Flattens a declaration header and one of its invoice rows into a single object. Header and row
 * fields with the same role are told apart by a Detail prefix: ID and DetailID, MTLoi and
 * DetailMTLoi, Status and DetailStatus. It also carries the invoice total, MoneyCode, creator name
 * and email, and paging totals. The class holds no list, so each header and invoice pair is its
 * own instance.
 */
using System;
namespace Einvoince.Domain
{
    public class DeclarationSS04Model
    {
        public int ID { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string SignXmlFile { get; set; }
        public Nullable<int> CustomerID { get; set; }
        public Nullable<int> BranchId { get; set; }
        public Nullable<int> Loai { get; set; }
        public string So { get; set; }
        public Nullable<System.DateTime> NTBCCQT { get; set; }
        public string MDVQHNSach { get; set; }
        public string DDanh { get; set; }
        public Nullable<System.DateTime> NTBao { get; set; }
        /// <summary>
        /// The header Status is a plain int reading 0 when unset, while the row's DetailStatus is
        /// nullable.
        /// </summary>
        public int Status { get; set; }
        public Nullable<System.DateTime> DateStatusDK { get; set; }
        public string MTLoi { get; set; }
        public string SoTax { get; set; }
        public Nullable<System.DateTime> NTBaoTax { get; set; }
        public string CDanh { get; set; }
        // DeclarationTable08Detail
        public int DetailID { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        public Nullable<int> InvoiceNumber { get; set; }
        public Nullable<System.DateTime> InvoiceDate { get; set; }
        public Nullable<long> InvoiceID { get; set; }
        public string TaxID { get; set; }
        public Nullable<int> InvoiceType { get; set; }
        public Nullable<int> InvoiceTypeType { get; set; } // truong hop hoa don chuyen doi :  1: bang HDDT ; 2= bang TCS
        public Nullable<int> Type { get; set; } // loai hoa don chung tu: 0= chi tiet; 1= tong hop
        public string Note { get; set; }
        /// <summary>
        /// ParentID is a plain int, so a row with no parent reads 0.
        /// </summary>
        public int ParentID { get; set; }
        public string MCQTCap { get; set; }
        public Nullable<int> TTTNCCQT { get; set; }
        public Nullable<DateTime> DateStatus { get; set; }
        public string DetailMTLoi { get; set; }
        public Nullable<int> CMTMTTien { get; set; }
        /// <summary>
        /// InvoiceStatus and TotalMoney are non-nullable and read 0 when unset, so a zero total
        /// cannot be told apart from a missing one here.
        /// </summary>
        public int InvoiceStatus { get; set; }
        public decimal TotalMoney { get; set; }
        public string CreateByName { get; set; }
        public string Email { get; set; }
        public string MoneyCode { get; set; }
        public Nullable<int> DetailStatus { get; set; } /// tinh trang tung hoa don
        #region phan trang
        /// <summary>
        /// These are paging totals for list results, repeated on every flattened row.
        /// </summary>
        public int TotalDeclares { get; set; }
        public int TotalPages { get; set; }
        #endregion
    }
}
