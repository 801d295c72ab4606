/*
 * Asynchronously finds the undercoats recommended for a query and returns them as a list of
 * RecommendedUndercoat models.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;
    using Queries.Contracts;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;

    public interface IUndercoatService
    {
        Task<List<RecommendedUndercoat>> GetRecommendedUnderCoatAsync(FindRecommendedUndercoatQuery query);
    }
}
