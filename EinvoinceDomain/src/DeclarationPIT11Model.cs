/*
 * Holds a PIT11 declaration header. It carries the taxpayer name and tax code, a signed XML and a
 * second XML payload in XmlFile301, notice numbers and dates, tax office fields, status and error
 * text, its document rows in Details, and audit fields.
 */
using System;
using System.Collections.Generic;

namespace Einvoince.Domain
{
    public class DeclarationPIT11Model
    {
        /// <summary>
        /// Details begins as an empty list so rows can be appended without a null check.
        /// </summary>
        public DeclarationPIT11Model()
        {
            Details = new List<DeclarationPIT11DetailModel>();
        }
        public int ID { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        public string SignXmlFile { get; set; }
        public string XmlFile301 { get; set; }
        public int? CustomerID { get; set; }
        public int? Loai { get; set; }
        public string So { get; set; }
        public Nullable<DateTime> NTBCCQT { get; set; }
        public string MDVQHNSach { get; set; }
        public string DDanh { get; set; }
        public Nullable<DateTime> NTBao { get; set; }
        public string CQThue { get; set; }
        public int Status { get; set; }
        public string MCQT { get; set; }
        public string TCQT { get; set; }
        public Nullable<DateTime> DateStatusDK { get; set; }
        public string MTLoi { get; set; }
        /// <summary>
        /// SoTax and NTBaoTax sit beside So and NTBao as separate values, and this class copies
        /// nothing between them.
        /// </summary>
        public string SoTax { get; set; }
        public Nullable<DateTime> NTBaoTax { get; set; }
        public string CDanh { get; set; }
        public List<DeclarationPIT11DetailModel> Details { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }
}
