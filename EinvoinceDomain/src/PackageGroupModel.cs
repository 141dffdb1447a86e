/*
 * Holds one package group row and its packages, with no logic.
 */
using System;
using System.Collections.Generic;

namespace Einvoince.Domain
{
    /// <summary>
    /// Group of packages offered together, with its packages.
    /// </summary>
    public class PackageGroupModel
    {
        public int ID { get; set; }
        public Nullable<int> ContractType { get; set; }
        public string PackageGroupName { get; set; }
        public Nullable<int> Status { get; set; }
        public string Role { get; set; }
        public Nullable<int> Priority { get; set; }
        public Nullable<int> AdminPackage { get; set; }
        public Nullable<int> Active { get; set; }
        /// <summary>
        /// The class does not create this list, so it stays null until a caller assigns it; check
        /// for null before iterating.
        /// </summary>
        public List<PackageModel> Package { get; set; }
    }
}
