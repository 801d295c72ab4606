/*
 * One colorant: id, name, RGB text and a nullable float specific gravity, with collections of its
 * canister links and tinting systems.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgColorant
	{
		public int ColorantId { get; set; }
		public string ColorantName { get; set; }
		public string Rgb { get; set; }
		public float? SpecificGravity { get; set; }
		public virtual ICollection<CfgCanisterColorant> CfgCanisterColorants { get; set; }
		public virtual ICollection<CfgTintingSystem> CfgTintingSystems { get; set; }
	}
}
