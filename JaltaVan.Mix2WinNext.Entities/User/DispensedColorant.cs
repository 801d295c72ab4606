/*
 * One colorant of a dispense: id, name and amount, linked to its Dispense.
 */
namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class DispensedColorant
	{
		public int DispenseId { get; set; }
		public int ColorantId { get; set; }
		public string ColorantName { get; set; }
		public double ColorantAmount { get; set; }
		public virtual Dispense Dispense { get; set; }
	}
}
