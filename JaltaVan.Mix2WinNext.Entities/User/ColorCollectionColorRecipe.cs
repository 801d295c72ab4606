using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Entities.User
{
	/// <summary>
	/// A <see cref="Recipe"/> of an own color, stored with the color collection color it belongs to.
	/// </summary>
	public class ColorCollectionColorRecipe : Recipe
	{
		/// <summary>
		/// The only member this class adds to the Recipe it extends.
		/// </summary>
		public int ColorCollectionColorId { get; set; }
	}
}
