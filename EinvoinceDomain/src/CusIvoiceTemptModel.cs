/*
 * A plain property bag with no logic of its own: every member is an auto-property, so nothing is
 * validated and any value left unset keeps its default of 0, false or null.
 */
using System;

namespace Einvoince.Domain
{
    public class CusIvoiceTemptModel
    {

        public int Id { get; set; }
        public string IdEndCode { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }
        /// <summary>
        /// Nullable, unlike Type, Status and InvoiceType, so here null and 0 are different states.
        /// </summary>
        public int? CustomerID { get; set; }
        public int Type { get; set; }

        public int Status { get; set; }

        public int InvoiceType { get; set; }

        public int? RowinPage { get; set; }

        public int? lang { get; set; }

        public string Datefotmat { get; set; }

        public string Image { get; set; }

        public string ImagePath { get; set; }
        public bool CQT { get; set; }
        public int? KPTQuan { get; set; }
        public int? CMTMTTien { get; set; }
        public int? ExcludeSign { get; set; }

        public int TotalUsingSample { get; set; }

    }
}
