/*
 * An option row tied to one dispenser by id and navigation.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgDispenserOption : EFSettingBaseEx
	{
		public int DispenserId { get; set; }
		public virtual CfgDispenser CfgDispenser { get; set; }
	}
}
