/*
 * Finds a brand's colors whose stored L*a*b* readings lie near a color sample, as one Entity
 * Framework query built from filters and run once. Handle opens a context on the main brand's
 * database and narrows the flattened color view to the brand. It then adds the L*a*b* box, an
 * optional text search, an optional recipe-for-product check and the LRV/chroma rule. Each private
 * filter only adds a Where clause to the IQueryable, so nothing reaches the database until ToList.
 * Results are ordered by name and the two color numbers, cut to RecordLimit in the query, then
 * ordered again in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using JaltaVan.VALTETIA.Acropolis;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts;
using Autofac;
using BrandContext = JaltaVan.Mix2WinNext.Database.Brand.BrandDbContext;
using JaltaVan.Mix2WinNext.Common.ColorSpaces;

namespace JaltaVan.Mix2WinNext.QueryHandlers.Colors
{
    /// <summary>
    /// Runs one query against the brand database named by the query's main brand, using the
    /// DbContextFactory supplied by the base class from the injected factory.
    /// </summary>
    public class FindColorsByColorSampleQueryHandler : BrandQueryHandler<FindColorsByColorSampleQuery, IList<FlattenedColorCollectionColor>>
    {
        public FindColorsByColorSampleQueryHandler(IContextFactory<BrandContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }
        /// <summary>
        /// Returns at most RecordLimit colors; the context is disposed when the using block ends,
        /// which is why the results are materialised with ToList inside it.
        /// </summary>
        public override IList<FlattenedColorCollectionColor> Handle(FindColorsByColorSampleQuery query)
        {
            // Check incoming parameter
            query.ThrowArgumentNullIfNull(nameof(query));

            // Create database context
            using (var brandDbContext = DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // Search for all colors matching the L*a*b* value of the colorSample
                IQueryable<FlattenedColorCollectionColor> colors = brandDbContext
                    .ViewFlattenedColorCollectionColors  // ViewFlattenedColorCollectionColor table
                    .Include(ccc => ccc.Color.ColorReflectances.Select(cr => cr.Reflectance))
                    .Where(e => e.BrandColorCollectionBrandId == query.Brand.Brand.BrandId);
                // Every filter returns a new IQueryable over the same source, so all of them
                // compose into a single database query rather than separate round trips.
                colors = FilterOnLAB(colors, query.Sample.LabD65_10);

                if (!string.IsNullOrEmpty(query.Search))
                {
                    colors = FilterOnSearch(colors, query.Search);
                }

                if (query.RecipeShouldExist) //Be sure the color has a recipe for the selected product
                {
                    // Keeps a color only if at least one of its recipes uses a base paint of the
                    // requested product.
                    colors = colors.Where(ccc => ccc.Color.Recipes.Any(r => r.ProductBasepaint.Product.ProductId == query.Product.ProductId));
                }

                if (query.Sample != null)
                {
                    // The sample's LRV and chroma are wrapped in value types and passed to the
                    // filter that drops colors whose every recipe needs a base above both values.
                    colors = FilterOnLrvAndChroma(colors, new LightReflectanceValue(query.Sample.Color.XYZ.LRV), new Chroma(query.Sample.Color.LCh.Chroma));
                }

                // Only return the configured amount of colors
                colors = colors
                    .OrderBy(ccc => ccc.ColorName)
                    .ThenBy(ccc => ccc.ColorNumberOne)
                    .ThenBy(ccc => ccc.ColorNumberTwo)
                    .Take(query.RecordLimit);

                // Load the colors into memory and sort them
                return colors
                    .ToList()
                    .OrderBy(ccc => ccc.ColorName) // ViewFlattenedColorCollectionColor table attribute
                    .ThenBy(ccc => ccc.ColorNumberOne) // ViewFlattenedColorCollectionColor table attribute
                    .ThenBy(ccc => ccc.ColorNumberTwo)
                    .ToList();
            }
        }

        /// <summary>
        /// Keeps colors with at least one reflectance reading inside an axis-aligned box around the
        /// sample: L* ±3.4546, a* ±4.3901, b* ±3.3130, bounds inclusive. Example: a sample with
        /// L*=50 admits CieL from 46.5454 to 53.4546. Because this is a box and not a distance,
        /// readings near its corners lie farther from the sample than readings near its faces.
        /// </summary>
        private IQueryable<FlattenedColorCollectionColor> FilterOnLAB(IQueryable<FlattenedColorCollectionColor> colorCollectionColors, LabInfo labInfo)
        {
            double minL = labInfo.L - 3.454583825869051;
            double minA = labInfo.A - 4.390068510210533;
            double minB = labInfo.B - 3.3130348208878173;
            double maxL = labInfo.L + 3.454583825869051;
            double maxA = labInfo.A + 4.390068510210533;
            double maxB = labInfo.B + 3.3130348208878173;
            return colorCollectionColors.Where(e => e.Color.ColorReflectances.Any(r =>
                                                                         r.Reflectance.CieL >= minL &&
                                                                         r.Reflectance.CieL <= maxL &&
                                                                         r.Reflectance.Ciea >= minA &&
                                                                         r.Reflectance.Ciea <= maxA &&
                                                                         r.Reflectance.Cieb >= minB &&
                                                                         r.Reflectance.Cieb <= maxB));
        }
        /// <summary>
        /// Matches the raw search text against the display name and numbers, and the
        /// punctuation-stripped text against the matching SearchName columns, case-insensitively
        /// through ToUpper on both sides; a hit in any of the six columns keeps the color.
        /// </summary>
        private IQueryable<FlattenedColorCollectionColor> FilterOnSearch(IQueryable<FlattenedColorCollectionColor> colorCollectionColors, string search)
        {
            // Stripped once so a search typed with punctuation can still match the separate
            // SearchName columns.
            string strippedSearch = search.RemovePunctuationMarks();

            return colorCollectionColors.Where(ccc =>
                                               ccc.ColorName.ToUpper().Contains(search.ToUpper()) ||
                                               ccc.ColorNameSearchName.ToUpper().Contains(strippedSearch.ToUpper()) ||
                                               ccc.ColorNumberOne.ToUpper().Contains(search.ToUpper()) ||
                                               ccc.ColorNumberOneSearchName.ToUpper().Contains(strippedSearch.ToUpper()) ||
                                               ccc.ColorNumberTwo.ToUpper().Contains(search.ToUpper()) ||
                                               ccc.ColorNumberTwoSearchName.ToUpper().Contains(strippedSearch.ToUpper()));
        }

        /// <summary>
        /// Keeps a color if any of its recipes is not ruled out. A recipe is ruled out only when
        /// its base paint has both MinLrv above the sample LRV and MinChroma above the sample
        /// chroma times ten; a null or unexceeded minimum lets it pass. Example: LRV 40 and chroma
        /// 12.5 give 125; MinLrv 45 with MinChroma 130 is excluded, MinLrv 45 with MinChroma 120
        /// passes. Colors with no recipes are removed, since Any over nothing is false.
        /// </summary>
        private IQueryable<FlattenedColorCollectionColor> FilterOnLrvAndChroma(IQueryable<FlattenedColorCollectionColor> colorCollectionColors, LightReflectanceValue lightReflectanceValue, Chroma chroma)
        {
            return colorCollectionColors.Where(ccc => ccc.Color.Recipes.Any(r =>
            !(
                            (r.ProductBasepaint.MinLrv.HasValue && r.ProductBasepaint.MinLrv.Value > lightReflectanceValue.Value) &&
                            (r.ProductBasepaint.MinChroma.HasValue && r.ProductBasepaint.MinChroma.Value > (chroma.Value * 10)) // chroma is multiplied by 10 because MinChroma is stored in the database as (realChromaValue * 10)
                        )
            ));
        }
    }
}
