/*
 * Finds brand colors near a given CIELAB value by widening a tolerance step by step until some
 * cached colors fall inside it. The handler fetches the brand's cached search colors, keeps those
 * that have all three Lab values, and narrows them by owner type when one is given. It then asks
 * AttemptDeltaE2000Search for a box around the target, and the first tolerance that finds any
 * match decides the result, which is converted to FoundColor items.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers.Colors
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Valviza.ColorCalculations;
    using JaltaVan.Valviza.ColorCalculations.Interop;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;
    using JaltaVan.Mix2WinNext.QueryHandlers.Colors.Caching;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    /// <summary>
    /// Handles a find colors by LAB query
    /// </summary>
    internal class FindColorsByLabQueryHandler : AsyncQueryHandler<FindColorsByLabQuery, List<FoundColor>>
    {
        /// <summary>
        /// Supplies the search colors cached per main brand database and brand id.
        /// </summary>
        private readonly ISearchColorCacheProvider _colorCacheProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="FindColorsByLabQueryHandler"/> class
        /// </summary>
        /// <param name="colorCacheProvider">The color cache provider</param>
        public FindColorsByLabQueryHandler(ISearchColorCacheProvider colorCacheProvider)
        {
            _colorCacheProvider = colorCacheProvider;
        }

        /// <summary>
        /// The internal handler logic
        /// </summary>
        /// <param name="parameters">The query parameters</param>
        /// <returns>The found colors</returns>
        protected override async Task<List<FoundColor>> HandleInternalAsync(
            FindColorsByLabQuery parameters)
        {
            var mainbrandName = parameters.ExtendedBrand.MainBrand.DatabaseName;
            var brandId = parameters.ExtendedBrand.Brand.BrandId;

            const int InitialDeltaE2000 = 1;
            IEnumerable<SearchColor> searchColors = new List<SearchColor>();

            // Colors lacking any of L, a or b cannot be placed in the box, so they are dropped
            // once here rather than in every attempt.
            var cachedAvailableSearchColors = (await _colorCacheProvider.GetSearchColorsSourceAsync(mainbrandName, brandId).ConfigureAwait(false)).Where(cc => cc.CieL.HasValue && cc.Ciea.HasValue && cc.Cieb.HasValue).ToList();

            if (parameters.OwnerTypeId.HasValue)
            {
                cachedAvailableSearchColors = cachedAvailableSearchColors.Where(c => c.OwnerTypeId.Equals(parameters.OwnerTypeId)).ToList();
            }

            var lab = new[] { parameters.L, parameters.A, parameters.B };

            // Tolerances run 1, 1.5, 2 and so on up to 49.5, which is 98 attempts at most; if none
            // of them matches, an empty list is returned.
            for (double dE2000 = InitialDeltaE2000; !searchColors.Any() && dE2000 < 50; dE2000 = dE2000 + 0.5)
            {
                searchColors = AttemptDeltaE2000Search(cachedAvailableSearchColors, lab, dE2000);
            }

            return searchColors.Select(e => e.AsSearchColorDTO()).ToList();
        }

        private static IEnumerable<SearchColor> AttemptDeltaE2000Search(IEnumerable<SearchColor> cachedColors, double[] lab, double dE2000)
        {
            // The six returned values are used as the lower and upper offsets for L, then a, then
            // b, which turns the tolerance into a box around the target.
            double[] deltaLab = new FinddEcmc().dLabFromdE2000(default(WeightTableTypes), lab, dE2000);

            var lMin = lab[0] - deltaLab[0];
            var lMax = lab[0] + deltaLab[1];
            var aMin = lab[1] - deltaLab[2];
            var aMax = lab[1] + deltaLab[3];
            var bMin = lab[2] - deltaLab[4];
            var bMax = lab[2] + deltaLab[5];

            // Bounds are strict, so a color lying exactly on an edge is excluded; the query is
            // lazy and only runs when the caller enumerates it.
            return cachedColors.Where(
                cc => cc.CieL > lMin &&
                      cc.CieL < lMax &&
                      cc.Ciea > aMin &&
                      cc.Ciea < aMax &&
                      cc.Cieb > bMin &&
                      cc.Cieb < bMax);
        }
    }
}
