/*
 * Holds command, transport, contract, supplier, and export and import place and date fields for
 * one tblIvoice reached through its virtual navigation. The three dates are nullable, and every
 * other column except Id is a string.
 */
using System;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class tblInvoiceXKKVCBN
    {
        #region Properties
        public long Id { get; set; }
        public string ManeuverCommandNo { get; set; }
        public Nullable<System.DateTime> ManeuverCommandDate { get; set; }
        public string ManeuverCommandDepartment { get; set; }
        public string ManeuverAbout { get; set; }
        public string TransporterName { get; set; }
        public string ContractNo { get; set; }
        public string ModesofTransport { get; set; }
        public string PlaceofExport { get; set; }
        public string PlaceofImport { get; set; }
        public string Supplier { get; set; }
        public Nullable<System.DateTime> DateofExport { get; set; }
        public Nullable<System.DateTime> DateofImport { get; set; }
        /// <summary>
        /// Type is a string here, unlike the int Type of tblIvoice, so comparing the two needs a
        /// conversion.
        /// </summary>
        public string Type { get; set; }
        public string ContractName1 { get; set; }
        public string ContractName2 { get; set; }
        public string ContractName11 { get; set; }
        public string ContractName21 { get; set; }
                #endregion
                #region Sửa add To list
        public virtual tblIvoice tblIvoice { get; set; }
        #endregion
    }
}
