/*
 * One row holding a single AntiCounterfitCode string and nothing else.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class UsedAntiCounterfitCode
	{
		public string AntiCounterfitCode { get; set; }
	}
}
