/*
 * Carries one declaration record together with its detail rows, an optional linked invoice and
 * display fields. The constructor starts Details as an empty list, so a new instance can take
 * detail rows at once. Every other reference member stays null, and every non-nullable number
 * stays 0, until a caller sets it. Several values appear twice, once as a DateTime? and once as a
 * string, and nothing here keeps the two in step.
 */
namespace Einvoince.Domain
{
    using System;
    using System.Collections.Generic;

    public class Declaration300Model
    {
        public Declaration300Model()
        {
            // Without this line, Details would start as null and adding the first row would throw;
            // assigning null to Details later brings that back.
            this.Details = new List<Declaration300DetailModel>();
        }

        public int ID { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string SignXmlFile { get; set; }
        public string XmlFile301 { get; set; }
        public Nullable<int> CustomerID { get; set; }
        public Nullable<int> Loai { get; set; }
        public string So { get; set; }
        public Nullable<System.DateTime> NTBCCQT { get; set; }
        public string MDVQHNSach { get; set; }
        public string DDanh { get; set; }
        public Nullable<System.DateTime> NTBao { get; set; }
        public string CQThue { get; set; }
        public int Status { get; set; }

        /// <summary>
        /// Each string here is independent of its DateTime? counterpart above, so setting
        /// CreateDate leaves CreateDateString unchanged, and the same holds for the other pairs.
        /// </summary>
        public string CreateDateString { get; set; }
        public string NTBCCQTString { get; set; }
        public string NTBaoString { get; set; }

        public string MCQT { get; set; }
        public string TCQT { get; set; }
        public Nullable<System.DateTime> DateStatusDK { get; set; }

        public string DateStatusDKstring { get; set; }
        public string MTLoi { get; set; }
        public string SoTax { get; set; }
        public Nullable<System.DateTime> NTBaoTax { get; set; }

        public string strNTBaoTax { get; set; }
         
        public string CDanh { get; set; }

        public string strTemptCode { get; set; }

        public string strInvoiceNumber { get; set; }
        public string strStatus { get; set; }

        public int STT { get; set; }
        public string strTotalMoney { get; set; }

        public List<Declaration300DetailModel> Details { get; set; }
        public InvoiceModel Invoice { get; set; }

        /// <summary>
        /// Nothing in this class computes these two counts; they stay 0 unless the code that fills
        /// the model sets them.
        /// </summary>
        public int TotalDeclares { get; set; }
        public int TotalPages { get; set; }
    }
}
