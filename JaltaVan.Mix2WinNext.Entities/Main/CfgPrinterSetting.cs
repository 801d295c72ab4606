/*
 * Option rows shaped exactly like EFSettingBaseEx, with no additions.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgPrinterSetting : EFSettingBaseEx
	{
	}
}
