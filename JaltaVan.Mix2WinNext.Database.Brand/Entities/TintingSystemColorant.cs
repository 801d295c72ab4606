/*
 * Joins a tinting system to a colorant by their two ids, giving the pair its own name, short name
 * and dispense flag, and linking it to the product and recipe colorant rows that use it.
 */
using System.Collections.Generic;
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
	public class TintingSystemColorant
	{
		public int TintingSystemId { get; set; }
		public int ColorantId { get; set; }
		public string Name { get; set; }
		public string ShortName { get; set; }
		public bool DoNotDispense { get; set; }
		public virtual Colorant Colorant { get; set; }
		public virtual ICollection<ProductColorant> ProductColorants { get; set; }
		public virtual ICollection<RecipeColorant> RecipeColorants { get; set; }
		public virtual TintingSystem TintingSystem { get; set; }
	}
}
