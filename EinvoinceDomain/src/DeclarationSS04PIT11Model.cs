/*
 * Mixes a PIT11 declaration header with the fields of one document row, such as MSCTu, KHCTu,
 * SCTu, PersonalIncomeTaxId, DetailId, Type and TotalMoney. It also carries a Details list of
 * DeclarationPIT11DetailModel. Unlike DeclarationPIT11Model it has no constructor, so Details
 * stays null until assigned.
 */
using System;
using System.Collections.Generic;
namespace Einvoince.Domain
{
    public class DeclarationSS04PIT11Model
    {
        public int ID { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        public string SignXmlFile { get; set; }
        // DeclarationTable08Detail
        public string MSCTu { get; set; }
        public string KHCTu { get; set; }
        /// <summary>
        /// SCTu is a non-nullable int here, while the matching field in DeclarationPIT11DetailModel
        /// is nullable, so a missing number reads 0 in this model.
        /// </summary>
        public int SCTu { get; set; }

        public Nullable<int> CustomerID { get; set; }
        public Nullable<int> Loai { get; set; }
        public string So { get; set; }
        public Nullable<System.DateTime> NTBCCQT { get; set; }
        public string MDVQHNSach { get; set; }
        public string DDanh { get; set; }
        public Nullable<System.DateTime> NTBao { get; set; }
        public string CQThue { get; set; }
        public int Status { get; set; }

        public Int64 PersonalIncomeTaxId { get; set; }
        public string MCQT { get; set; }
        public string TCQT { get; set; }
        public int DetailId { get; set; }                        // Detail ID 
        /// <summary>
        /// Type is also non-nullable here, unlike DeclarationPIT11DetailModel.Type, so an unset
        /// value reads 0.
        /// </summary>
        public int Type { get; set; }           // loai hoa don chung tu: 0= chi tiet; 1= tong hop
        public int PersonalIncomeTaxStatus { get; set; }
        public Decimal TotalMoney { get; set; }
        public string CreateByName { get; set; }
        public Nullable<DateTime> DateStatusDK { get; set; }
        public string MTLoi { get; set; }
        public string SoTax { get; set; }
        public Nullable<DateTime> NTBaoTax { get; set; }
        public string CDanh { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Details is never initialised in this class, so reading it needs a null check.
        /// </summary>
        public List<DeclarationPIT11DetailModel> Details { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<DateTime> ModifiedDate { get; set; }
    }
}
