/*
 * Holds one detail row under a DeclarationPIT11 record. It also has an optional link to a
 * PersonalIncomeTax record, status and error fields, and audit stamps for create and modify.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class DeclarationPIT11Detail
    {
        public int ID { get; set; }
        public string MSCTu { get; set; }
        public string KHCTu { get; set; }
        public Nullable<int> SCTu { get; set; }
        public Nullable<System.DateTime> NLap { get; set; }
        /// <summary>
        /// PersonalIncomeTaxID is nullable, so a detail row can exist with no PersonalIncomeTax
        /// link set.
        /// </summary>
        public Nullable<long> PersonalIncomeTaxID { get; set; }
        public string TaxID { get; set; }
        public Nullable<int> Type { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// ParentID is a plain int, unlike the nullable fields around it, so it reads 0 rather than
        /// null when never set.
        /// </summary>
        public int ParentID { get; set; }
        public string MCQTCap { get; set; }
        public Nullable<int> TTTNCCQT { get; set; }
        public Nullable<System.DateTime> DateStatus { get; set; }
        public string MTLoi { get; set; }
        public Nullable<int> CMTMTTien { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
    
        /// <summary>
        /// Both navigation properties are virtual, so a derived type can override them. They are
        /// null on a new instance until assigned.
        /// </summary>
        public virtual DeclarationPIT11 DeclarationPIT11 { get; set; }
        public virtual PersonalIncomeTax PersonalIncomeTax { get; set; }
    }
}
