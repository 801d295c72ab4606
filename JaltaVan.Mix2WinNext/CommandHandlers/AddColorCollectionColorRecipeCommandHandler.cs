/*
 * Stores a recipe for a color-collection color together with its colorant lines and saves both in
 * one call. The recipe's fields are copied from the command's recipe, except its ID, which is one
 * past the highest RecipeId in Recipes. Each colorant line reuses the new recipe's ID, base paint
 * and tinting system.
 */
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
	public class AddColorCollectionColorRecipeCommandHandler : AsyncCommandHandler<UserDbContext, AddColorCollectionColorRecipeCommand>
	{
		public AddColorCollectionColorRecipeCommandHandler(IContextFactory<UserDbContext> contextFactory)
			: base(contextFactory)
		{ }

		protected override Task HandleInternalAsync(UserDbContext context, AddColorCollectionColorRecipeCommand command)
		{
			// RecipeId is taken from the Recipes set rather than ColorCollectionColorRecipes,
			// counting from 0 on an empty set, so the first recipe gets ID 1.
			var colorCollectionColorRecipe = new ColorCollectionColorRecipe
			{
				ColorCollectionColorId = command.ColorCollectionColorId,
				RecipeId = context.Recipes.DefaultIfEmpty().Max(e => e == null ? 0 : e.RecipeId) + 1,
				ProductBasepaintId = command.Recipe.ProductBasepaintId,
				ColorId = command.ColorId,
				TintingSystemId = command.Recipe.TintingSystemId,
				CansizeId = command.Recipe.CansizeId,
				Description = command.Recipe.Description,
				DateCreated = command.Recipe.DateCreated,
				Laboratory = command.Recipe.Laboratory,
				PriceLevel = command.Recipe.PriceLevel,
				PigmentClassification = command.Recipe.PigmentClassification,
				LargoRecipeID = command.Recipe.LargoRecipeID
			};

			context.ColorCollectionColorRecipes.Add(colorCollectionColorRecipe);

			// An empty RecipeColorants list still stores the recipe, just with no colorant lines.
			foreach (var colorant in command.Recipe.RecipeColorants)
			{
				var recipeColorant = new Database.Brand.Entities.RecipeColorant
				{
					RecipeId = colorCollectionColorRecipe.RecipeId,
					ProductBasepaintId = colorCollectionColorRecipe.ProductBasepaintId,
					TintingSystemId = colorCollectionColorRecipe.TintingSystemId,
					ColorantId = colorant.ColorantId,
					Volume = colorant.Volume,
					StepId = colorant.StepId
				};

				context.RecipeColorants.Add(recipeColorant);
			}

			// The save task is returned without being awaited here, so the recipe and its
			// colorants are written in one call when the caller awaits it.
			return context.SaveChangesAsync();
		}
	}
}
