/*
 * One dispenser by id and name, with collections of its canister colorants, its option rows and
 * its tinting systems.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgDispenser
	{
		public int DispenserId { get; set; }
		public string DispenserName { get; set; }
		public virtual ICollection<CfgCanisterColorant> CfgCanisterColorants { get; set; }
		public virtual ICollection<CfgDispenserOption> CfgDispenserOptions { get; set; }
		public virtual ICollection<CfgTintingSystem> CfgTintingSystems { get; set; }
	}
}
