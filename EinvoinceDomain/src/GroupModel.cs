/*
 * Holds role groups, each with a Roles string, and the link rows that tie one user to one group
 * with a note.
 */
using System;

namespace Einvoince.Domain
{
    public class RoleGroupUserModel
    {
        public int UserId { get; set; }
        public Int32 GroupID { get; set; }
        public String Note { get; set; }
    }

    public class RoleGroupModel
    {
        public Int32 ID { get; set; }
        public String Name { get; set; }
        public String Roles { get; set; }
        public Int32 Type { get; set; }
    }
}
