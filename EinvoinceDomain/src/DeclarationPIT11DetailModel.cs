/*
 * Describes one document row of a PIT11 declaration, tied to its owner by ParentID. It holds the
 * document's code, symbol, number and date, and it links a personal income tax record both by
 * PersonalIncomeTaxID and as a nested PersonalIncomeTax object. It also carries status and error
 * fields.
 */
using System;
namespace Einvoince.Domain
{
    public class DeclarationPIT11DetailModel
    {
        /// <summary>
        /// Creates an empty PersonalIncomeTaxModel so its fields can be filled at once.
        /// PersonalIncomeTaxID is a separate key, and this class does not tie it to that object.
        /// </summary>
        public DeclarationPIT11DetailModel()
        {
            PersonalIncomeTax = new PersonalIncomeTaxModel();
        }
        public Int64 ID { get; set; }
        public string MSCTu { get; set; }
        public string KHCTu { get; set; }
        public Nullable<int> SCTu { get; set; }
        public Nullable<DateTime> NLap { get; set; }
        public Nullable<Int64> PersonalIncomeTaxID { get; set; }
        public string TaxID { get; set; }
        public Nullable<int> Type { get; set; }           // 0 = chi tiet, 1 = tong hop
        public string Note { get; set; }
        public int ParentID { get; set; }               // ID Bang cha
        public Nullable<int> IsAdjusted { get; set; }
        public Nullable<int> IsChange { get; set; }
        public string CancelledReason { get; set; }
        public Nullable<int> PersonalIncomeTaxType { get; set; }
        public string MCQTCap { get; set; }
        public Nullable<int> TTTNCCQT { get; set; }
        public Nullable<DateTime> DateStatus { get; set; }
        public string MTLoi { get; set; }
        public Nullable<int> CMTMTTien { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// PersonalIncomeTaxStatus and Status are plain ints reading 0 when unset, unlike the
        /// nullable StatusHD.
        /// </summary>
        public int PersonalIncomeTaxStatus { get; set; }
        public Nullable<int> StatusHD { get; set; }
        public int Status { get; set; }
        public PersonalIncomeTaxModel PersonalIncomeTax { get; set; }
    }
}
