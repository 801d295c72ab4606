/*
 * Looks up colors for a brand by query and fetches one color by id, both asynchronously. Both
 * calls take query objects and return FoundColor results.
 */
using JaltaVan.Mix2WinNext.Models.Shared.Colors;
using JaltaVan.Mix2WinNext.Online.Contracts.Models;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.Services.Contracts
{
    public interface IColorProvider
    {
        Task<IList<FoundColor>> FindColorsForBrandAsync(FindOnlineColorsQuery query);

        Task<FoundColor> GetColorByIdAsync(GetColorByIdQuery query);
    }
}
