/*
 * Carries a brand-database recipe together with the ids of the colour collection colour and of the
 * colour it belongs to.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// Command to add a recipe to a colour collection colour.
    /// </summary>
    public class AddColorCollectionColorRecipeCommand : IM2WNCommand
    {
        /// <summary>
        /// Both ids are given separately from the recipe object and are not checked against it or
        /// against each other.
        /// </summary>
        public AddColorCollectionColorRecipeCommand(Recipe recipe, int colorCollectionColorId, int colorId)
        {
            this.Recipe = recipe;
            this.ColorCollectionColorId = colorCollectionColorId;
            this.ColorId = colorId;
        }

        public Recipe Recipe { get; }

        public int ColorCollectionColorId { get; }

        public int ColorId { get; }
    }
}
