/*
 * Numbers product availability states from 0; NONE and Available alias Unknown and RecipeExists.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
	public enum ProductAvailabilityType
	{
		Unknown = 0,
		RecipeExists,
		NonFeasible,
		RecipeConstraint,
		NoRecipe,
		Stocked,
		NotStocked,
		Special,
		Set,
		NONE = Unknown,
		Available = RecipeExists
	}
}
