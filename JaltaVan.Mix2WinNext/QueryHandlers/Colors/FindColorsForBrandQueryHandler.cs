/*
 * Searches a brand's colors in memory, starting from a cached list of search colors instead of
 * querying the database on each call. HandleInternalAsync fetches that list keyed by database,
 * brand, optional product and the two ignore options. It then layers optional filters for
 * collection ids, color ids and search text onto a lazy LINQ sequence. The sequence is sorted,
 * reduced to one color per group, cut to the record limit and turned into DTOs at the final
 * ToList. Any exception is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.ColorSpaces;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.QueryHandlers.Colors.Caching;

namespace JaltaVan.Mix2WinNext.QueryHandlers.Colors
{
    using SearchColor = Mix2WinNext.QueryHandlers.Colors.Caching.SearchColor;

    internal class FindColorsForBrandQueryHandler : AsyncQueryHandler<FindColorsQuery, IList<Models.Shared.Colors.FoundColor>>
    {
        private readonly ISearchColorCacheProvider _cacheProvider;
        private readonly ILogger _logger;

        public FindColorsForBrandQueryHandler(ISearchColorCacheProvider cacheProvider, ILogger logger)
        {
            this._cacheProvider = cacheProvider;
            this._logger = logger;
        }

        protected override async Task<IList<Models.Shared.Colors.FoundColor>> HandleInternalAsync(FindColorsQuery parameters)
        {
            try
            {
                var databaseName = parameters.Brand.MainBrand.DatabaseName;
                var brandId = parameters.Brand.Brand.BrandId;
                int? productId = parameters.Product?.ProductId;
                bool ignoreColorCollection = parameters.ColorCollectionColorIgnoreOptions.IgnoreColorCollection;
                bool ignoreColorNumberTwo = parameters.ColorCollectionColorIgnoreOptions.IgnoreColorNumberTwo;

                // ConfigureAwait(false) lets the method resume without the caller's
                // synchronization context; everything after this await is synchronous
                // LINQ-to-objects.
                IEnumerable<SearchColor> colors = await _cacheProvider.GetSearchColorsSourceAsync(databaseName, brandId, productId, ignoreColorCollection, ignoreColorNumberTwo).ConfigureAwait(false);

                // An empty id list means no collection filter, not an empty result.
                if (parameters.ColorCollectionIds.Any())
                {
                    colors = colors.Where(sc => parameters.ColorCollectionIds.Contains(sc.BrandColorCollectionId));
                }

                if (parameters.ColorIds.Any())
                {
                    colors = colors.Where(sc => parameters.ColorIds.Contains(sc.ColorId));
                }

                if (!string.IsNullOrWhiteSpace(parameters.Search))
                {
                    var barcode = parameters.Search;

                    // Text that passes the EAN check is taken as a barcode and must equal the
                    // stored barcode exactly, ignoring case; any other text is treated as a name
                    // search.
                    if (EanBarCode.IsValid(barcode))
                    {
                        colors = colors.Where(sc => string.Equals(sc.Barcode, barcode, StringComparison.InvariantCultureIgnoreCase));
                    }
                    else
                    {
                        // Special characters are removed from the input, which is then matched as
                        // a substring anywhere in CombinedColorNames, ignoring case.
                        string search = parameters.Search.RemoveSpecialCharacters();

                        colors = colors.Where(fccc => fccc.CombinedColorNames.IndexOf(search, StringComparison.InvariantCultureIgnoreCase) >= 0);
                    }
                }

                // Sorting before grouping decides which color represents each group: GroupBy keeps
                // source order inside a group, so First is the member with the lowest name, then
                // numbers. Null values sort after non-null ones because false orders before true.
                // Groups come out in the order of their first member.
                colors = colors.OrderBy(fccc => fccc.ColorName == null)
               .ThenBy(fccc => fccc.ColorName)
               .ThenBy(fccc => fccc.ColorNumberOne == null)
               .ThenBy(fccc => fccc.ColorNumberOne)
               .ThenBy(fccc => fccc.ColorNumberTwo == null)
               .ThenBy(fccc => fccc.ColorNumberTwo)
               .GroupBy(fccc => fccc.Group)
               .Select(g => g.First());

                // The limit is applied after de-duplication, so it counts groups, not raw colors;
                // without a limit every group is returned.
                if (parameters.RecordLimit.HasValue)
                {
                    colors = colors.Take(parameters.RecordLimit.Value);
                }

                return colors.Select(SearchColorExtensions.AsSearchColorDTO).ToList();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "FindColorsForBrandQueryHandler");
                // A bare throw rethrows the same exception with its original stack trace after
                // logging.
                throw;
            }
        }
    }
}
