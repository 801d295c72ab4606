/*
 * Contract for recipe work. Recipes are calculated or corrected from parameter objects, each call
 * yielding a list. A single recipe can be computed for a dispense entity, optionally with base
 * paints excluded, and reflectance arrays can be read for an entity.
 */
using JaltaVan.VALTETIA.Interfaces;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.QueryParameters;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis
{
    public interface IAcropolisService
    {
        Task<List<CalculatedRecipe>> CorrectRecipeAsync(CorrectRecipeParams parameters);

        Task<List<CalculatedRecipe>> CalculateRecipeAsync(CalculateRecipeParams parameters);

        Task<CalculatedRecipe> CalculateRecipeForDispenseEntityAsync(DispenseEntity dispenseEntity, bool copyOriginalColorInformation);

        Task<CalculatedRecipe> CalculateRecipeForDispenseEntityWithExcludedBasepaintsAsync(DispenseEntity dispenseEntity, IEnumerable<ProductBasepaint> excludedBasepaints);

        void ClearProductCache();

        /// <summary>
        /// The reflectance calls are synchronous and return double arrays, while every recipe call
        /// returns a Task.
        /// </summary>
        double[] GetTheoreticalReflectance(DispenseEntity dispenseEntity);

        double[] GetGlossCorrectedReflections(DispenseEntity dispenseEntity);
    }
}
