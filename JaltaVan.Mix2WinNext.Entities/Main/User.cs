/*
 * A user by id and name, bound to one role by RoleId.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class User
	{
		public int UserId { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public int RoleId { get; set; }
		public virtual Role Role { get; set; }
	}
}
