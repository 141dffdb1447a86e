/*
 * Link record joining one user to one role group, with an optional note.
 */
namespace Einvoince.DAL
{
	public class RoleGroupUser
	{
		public int UserId { get; set; }
		public int GroupID { get; set; }
		public string Note { get; set; }

		public virtual RoleGroup RoleGroup { get; set; }
		public virtual tblUser tblUser { get; set; }
	}
}
