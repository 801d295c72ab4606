/*
 * An option row extended with a tinting system id, unit and shot size ids with their navigation,
 * and collections of colorants and dispensers.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgTintingSystem : EFSettingBaseEx
	{
		public int TintingSystemId { get; set; }
		public int UnitId { get; set; }
		public int ShotSizeId { get; set; }
		public virtual Unit Unit { get; set; }
		public virtual Shotsize Shotsize { get; set; }
		public virtual ICollection<CfgColorant> CfgColorants { get; set; }
		public virtual ICollection<CfgDispenser> CfgDispensers { get; set; }
	}
}
