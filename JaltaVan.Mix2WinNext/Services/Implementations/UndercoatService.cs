/*
 * Hands recommended-undercoat lookups to one injected asynchronous query handler. The handler's
 * task is returned unawaited, so the list contents and any exceptions come straight from the
 * handler.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class UndercoatService : IUndercoatService
    {
        private readonly IAsyncQueryHandler<FindRecommendedUndercoatQuery, List<RecommendedUndercoat>> _getRecommendedUnderCoatQueryHandler;

        public UndercoatService(IAsyncQueryHandler<FindRecommendedUndercoatQuery, List<RecommendedUndercoat>> getRecommendedUnderCoatQueryHandler)
        {
            _getRecommendedUnderCoatQueryHandler = getRecommendedUnderCoatQueryHandler;
        }

        public Task<List<RecommendedUndercoat>> GetRecommendedUnderCoatAsync(FindRecommendedUndercoatQuery query)
        {
            // The caller awaits the handler's task directly and sees any exception when it awaits.
            return _getRecommendedUnderCoatQueryHandler.HandleAsync(query);
        }
    }
}
