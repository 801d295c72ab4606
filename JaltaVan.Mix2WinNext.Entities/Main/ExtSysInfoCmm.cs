/*
 * A typed, dated entry with a text value and an integer id.
 */
using System;

namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class ExtSysInfoCmm
	{
		public int Id { get; set; }
		public string EntryType { get; set; }
		public DateTime EntryDate { get; set; }
		public string EntryValue { get; set; }
	}
}
