/*
 * A dispense id with a nullable date, and nothing else.
 */
using System;

namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class Dispense
	{
		public int DispenseId { get; set; }
		public DateTime? DispenseDate { get; set; }
	}
}
