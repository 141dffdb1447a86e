/*
 * Role record with a string identifier, name, group and type, plus an integer Order.
 */
using Einvoince.DAL.Infrastructure;
using System;

namespace Einvoince.DAL
{
	public class Role
    {        
        public string RoleId { get; set; }
        public string RoleName { get; set; }
        public string RoleGroup { get; set; }
        public string Type { get; set; }
        public int Order { get; set; }
    }	
}
