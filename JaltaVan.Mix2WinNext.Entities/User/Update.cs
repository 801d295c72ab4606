/*
 * An update record with an Id, three optional ids, a remark, and optional update and release
 * dates. The ids and dates are nullable.
 */
using System;

namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class Update
	{
		public int Id { get; set; }
		public int? MOId { get; set; }
		public int? PUId { get; set; }
		public int? LastTransactionId { get; set; }
		public string Remark { get; set; }
		public DateTime? UpdateDate { get; set; }
		public DateTime? ReleaseDate { get; set; }
	}
}
