/*
 * Another option row type adding nothing beyond EFSettingBaseEx itself.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgMusicSetting : EFSettingBaseEx
	{
	}
}
