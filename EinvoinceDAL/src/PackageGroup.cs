/*
 * Describes a package group by name, role text and int codes. ContractType, Status, Priority,
 * AdminPackage and Active are all nullable, so null differs from 0.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class PackageGroup
    {
        public int ID { get; set; }
        public Nullable<int> ContractType { get; set; }
        public string PackageGroupName { get; set; }
        public Nullable<int> Status { get; set; }
        public string Role { get; set; }
        public Nullable<int> Priority { get; set; }
        public Nullable<int> AdminPackage { get; set; }
        public Nullable<int> Active { get; set; }
    }
}
