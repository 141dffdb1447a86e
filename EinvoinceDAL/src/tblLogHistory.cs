/*
 * Generic history log row: ModuleName and ModuleId name what was acted on, and Action, ActionDate
 * and ActionBy describe the act, with Note for extra text.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblLogHistory
    {
        public int Id { get; set; }
        public string ModuleName { get; set; }
        public Nullable<int> ModuleId { get; set; }
        public string Action { get; set; }
        public Nullable<System.DateTime> ActionDate { get; set; }
        public Nullable<int> ActionBy { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Five nullable slots each for numbers, strings and dates let one entry carry extra values
        /// of each type; nothing here gives a slot a meaning, so writers and readers of a module's
        /// entries must agree on it.
        /// </summary>
        public Nullable<int> NumberParam1 { get; set; }
        public Nullable<int> NumberParam2 { get; set; }
        public Nullable<int> NumberParam3 { get; set; }
        public Nullable<int> NumberParam4 { get; set; }
        public Nullable<int> NumberParam5 { get; set; }
        public string StringParam1 { get; set; }
        public string StringParam2 { get; set; }
        public string StringParam3 { get; set; }
        public string StringParam4 { get; set; }
        public string StringParam5 { get; set; }
        public Nullable<System.DateTime> DateParam1 { get; set; }
        public Nullable<System.DateTime> DateParam2 { get; set; }
        public Nullable<System.DateTime> DateParam3 { get; set; }
        public Nullable<System.DateTime> DateParam4 { get; set; }
        public Nullable<System.DateTime> DateParam5 { get; set; }
    
        public tblLogHistory()
        {
        }
    }
}
