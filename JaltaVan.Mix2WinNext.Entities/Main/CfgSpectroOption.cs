/*
 * An option row tied to one spectro by id and navigation.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgSpectroOption : EFSettingBaseEx
	{
		public int SpectroId { get; set; }
		public virtual CfgSpectro CfgSpectro { get; set; }
	}
}
