/*
 * Builds a color scheme for one color collection color from the colors related to it in the
 * database. It finds the scheme rows for the requested color and loads view rows for the distinct
 * related colors. It then picks one related color per scheme type for the six slots of the result.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers.Colors
{
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using ColorScheme = JaltaVan.Mix2WinNext.Models.Shared.Colors.ColorScheme;

    public class FindComplimentaryColorsQueryHandler : AsyncContextQueryHandler<BrandDbContext, FindComplimentaryColorsQuery, ColorScheme>
    {
        public FindComplimentaryColorsQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        protected override async Task<ColorScheme> HandleInternalAsync(BrandDbContext context, FindComplimentaryColorsQuery parameters)
        {
            parameters.ThrowArgumentNullIfNull(nameof(parameters));

            // Deferred query of related-color and scheme-type pairs; it runs once for the id list
            // and again inside Find.
            var matchingColorSchemeWithTypes = context.ColorSchemes.AsNoTracking()
                .Where(e => e.ColorCollectionColorId == parameters.ColorCollectionColorId)
                .Select(cs => new
                {
                    cs.RelatedColorCollectionColorId,
                    cs.ColorSchemeTypeId
                });

            var relatedColorCollectionColorIds = await matchingColorSchemeWithTypes
                .Select(cs => cs.RelatedColorCollectionColorId)
                .Distinct()
                .ToArrayAsync()
                .ConfigureAwait(false);

            // Contains on the id array becomes a set filter over the view; an empty array gives an
            // empty list.
            var colorCollectionColors = await context.ViewFlattenedColorCollectionColors
                .Where(fccc => relatedColorCollectionColorIds.Contains(fccc.ColorCollectionColorId))
                .ProjectAsSearchColorDto()
                .ToListAsync()
                .ConfigureAwait(false);

            // Returns the first loaded color paired with the given scheme type, or null. Each Any
            // call is a query against the database, run per candidate color.
            FoundColor Find(int colorSchemeTypeId) => colorCollectionColors.FirstOrDefault(ccc => matchingColorSchemeWithTypes.Any(cs => cs.RelatedColorCollectionColorId == ccc.ColorCollectionColorId && cs.ColorSchemeTypeId == colorSchemeTypeId));

            // Each slot takes one fixed scheme type, for example neutral1 from Primary and
            // designer2 from Complementary; a type with no related color leaves its slot null.
            var colorScheme = new ColorScheme(
                neutral1: Find((int)ColorSchemeTypeDefinition.Primary),
                neutral2: Find((int)ColorSchemeTypeDefinition.Split),
                tonal1: Find((int)ColorSchemeTypeDefinition.Analogous),
                tonal2: Find((int)ColorSchemeTypeDefinition.Triadic),
                designer1: Find((int)ColorSchemeTypeDefinition.Tetradic),
                designer2: Find((int)ColorSchemeTypeDefinition.Complementary));

            return colorScheme;

        }
    }
}
