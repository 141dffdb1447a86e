/*
 * Role group record that holds its members as a collection of RoleGroupUser links.
 */
using System;
using System.Collections.Generic;

namespace Einvoince.DAL
{
	public class RoleGroup
	{
		/// <summary>
		/// Starts the collection empty rather than null, so members can be added before any load.
		/// </summary>
		public RoleGroup()
		{
			this.RoleGroupUser = new HashSet<RoleGroupUser>();
		}

		public int Id { get; set; }
		public string Name { get; set; }
		public string Roles { get; set; }
		public int Type { get; set; }

		public virtual ICollection<RoleGroupUser> RoleGroupUser { get; set; }
	}
}
