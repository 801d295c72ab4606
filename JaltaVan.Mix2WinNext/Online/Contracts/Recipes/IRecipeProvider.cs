/*
 * Declares an asynchronous recipe search driven by a recipe query and two lookup delegates.
 */
namespace JaltaVan.Mix2WinNext.Online.Contracts.Recipes
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public interface IRecipeProvider
    {
        /// <summary>
        /// Each delegate takes an int and returns a Cansize or a TintingSystemColorant
        /// respectively.
        /// </summary>
        Task<IList<RecipeWithBrandColorants>> FindRecipesAsync(RecipeQuery query, Func<int, Cansize> cansizeRetrieverFunc, Func<int, TintingSystemColorant> tintingSystemColorantRetrieverFunc);
    }
}
