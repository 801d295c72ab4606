/*
 * A menu entry by id and name with an integer user level.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgMenu
	{
		public int MenuId { get; set; }
		public string Name { get; set; }
		public int UserLevel { get; set; }
	}
}
