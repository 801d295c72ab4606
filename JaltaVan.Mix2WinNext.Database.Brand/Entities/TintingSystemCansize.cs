/*
 * Joins a tinting system to a can size by their two ids, giving the pair its own name and short
 * name, and holds the recipes for that pairing.
 */
using System.Collections.Generic;
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
	public class TintingSystemCansize
	{
		public int TintingSystemId { get; set; }
		public int CansizeId { get; set; }
		public string Name { get; set; }
		public string ShortName { get; set; }
		public virtual Cansize Cansize { get; set; }
		public virtual ICollection<Recipe> Recipes { get; set; }
		public virtual TintingSystem TintingSystem { get; set; }
	}
}
