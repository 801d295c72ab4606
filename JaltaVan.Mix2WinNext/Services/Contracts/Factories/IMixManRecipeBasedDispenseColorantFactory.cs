/*
 * Builds a sequence of dispense colorants from a recipe that carries its brand colorants.
 */
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Models.Shared.Recipes;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Factories
{
    public interface IMixManRecipeBasedDispenseColorantFactory
    {
        IEnumerable<DispenseColorant> Construct(RecipeWithBrandColorants input);
    }
}
