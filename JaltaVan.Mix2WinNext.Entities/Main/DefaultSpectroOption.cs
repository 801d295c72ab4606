/*
 * Option row keyed by spectro id but, unlike CfgSpectroOption, without navigation.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class DefaultSpectroOption : EFSettingBaseEx
	{
		public int SpectroId { get; set; }
	}
}
