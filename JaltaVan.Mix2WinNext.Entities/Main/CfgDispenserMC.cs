/*
 * Stores, per dispenser id, a date and a success flag.
 */
using System;

namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgDispenserMC
	{
		public int DispenserId { get; set; }
		public DateTime LastMCDate { get; set; }
		public bool LastMCokay { get; set; }
	}
}
