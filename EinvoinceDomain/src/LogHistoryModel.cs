/*
 * Holds one history entry: a module, an action, who did it and when. It also carries five generic
 * int, string and date slots, plus old and new data strings whose meaning depends on the code that
 * writes them. TotalResult and TotalPages sit on each row and stay 0 unless the filling code sets
 * them.
 */
namespace Einvoince.Domain
{
    using System;

    public class LogHistoryModel
    {
        public int Id { get; set; }
        public string ModuleName { get; set; }
        public Nullable<int> ModuleId { get; set; }
        public string Action { get; set; }
        public Nullable<System.DateTime> ActionDate { get; set; }
        public Nullable<int> ActionBy { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// The numbered slots carry no fixed meaning here; each caller decides what goes in each
        /// slot, and any of them may be null.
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
        public Nullable<decimal> Moneys { get; set; }
        public string ActionByName { get; set; }
        public string ContactNumber { get; set; }
        public string PackageName { get; set; }
        public Nullable<int> Quantum { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// column_data, old_data and new_data are plain strings, and nothing here compares them or
        /// checks their format.
        /// </summary>
        public string column_data { get; set; }
        public string old_data { get; set; }
        public string new_data { get; set; }
        public int TotalResult { get; set; }
        public int TotalPages { get; set; }

        public int UserType { get; set; }
        public string FullName { get; set; }
    }
}
