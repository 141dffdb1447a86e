/*
 * A role with a string id, a name, a group name and a type, all stored as strings.
 */
using System;
namespace Einvoince.Domain
{
    public class RoleModel
    {
        public String ID { get; set; }
        public String RoleName { get; set; }
        public String RoleGroup { get; set; }
        public String Type { get; set; }
    }
}
