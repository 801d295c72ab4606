/*
 * A role by id and name, tied to one user level and holding its users.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class Role
	{
		public int RoleId { get; set; }
		public string RoleName { get; set; }
		public int UserLevelId { get; set; }
		public virtual UserLevel UserLevel { get; set; }
		public virtual ICollection<User> Users { get; set; }
	}
}
