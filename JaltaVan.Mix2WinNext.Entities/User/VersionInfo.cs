/*
 * A version entry keyed by Id, holding version text, an optional date, a change description and a
 * signature.
 */
using System;

namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class VersionInfo
	{
		public int Id { get; set; }
		public string Version { get; set; }
		public DateTime? Date { get; set; }
		public string Change { get; set; }
		public string Signature { get; set; }
	}
}
