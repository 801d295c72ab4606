/*
 * Links a canister of a dispenser to a colorant, with a colorant volume, maximum and minimum
 * volumes, a nullable last dispense time and navigation to both ends.
 */
using System;

namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgCanisterColorant
	{
		public int CanisterId { get; set; }
		public int DispenserId { get; set; }
		public int ColorantId { get; set; }
		public double ColorantVolume { get; set; }
		public double MaxCanisterVolume { get; set; }
		public double MinCanisterVolume { get; set; }
		public DateTime? LastDispense { get; set; }
		public short UserLevel { get; set; }
		public virtual CfgColorant CfgColorant { get; set; }
		public virtual CfgDispenser CfgDispenser { get; set; }
	}
}
