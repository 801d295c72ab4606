/*
 * A user level by id, with an integer UserLevel1, a password, a nullable login flag and roles.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class UserLevel
	{
		public int UserLevelId { get; set; }
		public int UserLevel1 { get; set; }
		public string Password { get; set; }
		public bool? EnableLogin { get; set; }
		public virtual ICollection<Role> Roles { get; set; }
	}
}
