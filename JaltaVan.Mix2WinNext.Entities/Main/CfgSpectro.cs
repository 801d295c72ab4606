/*
 * One spectro device by id and name, with its collection of option rows.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgSpectro
	{
		public int SpectroId { get; set; }
		public string SpectroName { get; set; }
		public virtual ICollection<CfgSpectroOption> CfgSpectroOptions { get; set; }
	}
}
