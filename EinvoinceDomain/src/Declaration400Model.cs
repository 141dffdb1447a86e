/*
 * Holds one declaration header with its invoice rows in Details, plus signing, status, error,
 * currency and paging fields. NLap is a DateTime and NLapString a separate string. DateStatusHD
 * likewise pairs with strDateStatusHD, and this class converts neither into the other.
 */
using System;
using System.Collections.Generic;
namespace Einvoince.Domain
{
    public class Declaration400Model
    {
        /// <summary>
        /// Starts Details as an empty list so rows can be added without a null check. The public
        /// setter can still replace it with null.
        /// </summary>
        public Declaration400Model()
        {
            Details = new List<Declaration400DetailModel>();
        }
        public int ID { get; set; }
        public int SBTHDLieu { get; set; }
        public string LKDLieu { get; set; }
        public string KDLieu { get; set; }
        public int LDau { get; set; }
        public Nullable<int> BSLThu { get; set; }
        /// <summary>
        /// NLap is non-nullable, so an unset header reads DateTime.MinValue here.
        /// </summary>
        public DateTime NLap { get; set; }
        public int HDDIn { get; set; }
        public int LHHoa { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<DateTime> ModifiedDate { get; set; }
        public Nullable<int> CustomerID { get; set; }
        public string SignXmlFile { get; set; }
        public List<Declaration400DetailModel> Details { get; set; }
        public string NLapString { get; set; }
        public int Status { get; set; }
        public Nullable<int> LTH { get; set; }
        public Nullable<System.DateTime> DateStatusHD { get; set; }
        public string strDateStatusHD { get; set; }
        public string MTLoi { get; set; }
        public Nullable<int> CMTMTTien { get; set; }
        public string MoneyCode { get; set; }
        #region Phan trang
        /// <summary>
        /// These are paging totals for list queries, carried on each header instance.
        /// </summary>
        public int TotalDeclares { get; set; }
        public int TotalPages { get; set; }
        #endregion
        public Nullable<int> BranchId { get; set; }
        public string GuideId { get; set; }
    }
}
