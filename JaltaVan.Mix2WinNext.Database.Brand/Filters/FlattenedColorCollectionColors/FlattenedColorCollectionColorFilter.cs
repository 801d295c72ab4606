/*
 * Query extensions that narrow FlattenedColorCollectionColor rows and compose into one
 * LINQ-to-Entities query. FilterByProducts keeps rows whose collection is linked to a given
 * product and whose color has a qualifying availability for it. DistinctBy collapses
 * near-duplicate rows by grouping on a chosen key.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Filters.FlattenedColorCollectionColors
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    public static class FlattenedColorCollectionColorFilter
    {
        public static IQueryable<FlattenedColorCollectionColor> FilterByProducts(
            this IQueryable<FlattenedColorCollectionColor> colorCollectionColorQuery,
            int brandInShopCalcTypeId,
            IList<Product> products)
        {
            // An empty product list applies no filter at all, so every row is returned rather than
            // none.
            if (!products.Any())
            {
                return colorCollectionColorQuery;
            }

            // An array of ids lets Contains be translated into the SQL query.
            var productIds = products.Select(p => p.ProductId).ToArray();

            colorCollectionColorQuery = colorCollectionColorQuery
                .Where(ccc => ccc.ColorCollection.ProductColorCollections.Any(pcc => productIds.Contains(pcc.ProductId)));

            // Pairs each row with its color's availability entries, restricted to the selected
            // products.
            var colorsWithAvailabilities = colorCollectionColorQuery
                .Include(ccc => ccc.Color.ColorProductAvailability)
                .Select(ccc => new
                {
                    ccc = ccc,
                    Availabilities = ccc.Color.ColorProductAvailability.Where(cpa => productIds.Contains(cpa.ProductId))
                });

            // Each pairing's calc type falls back from the collection's value to the product's and
            // then to the brand's. For example, a null collection value and a product value of 3
            // give 3, so the pair passes unless it is NonFeasible. RecipeExists passes under any
            // type. Distinct merges rows that matched through several availabilities.
            return colorsWithAvailabilities
                .SelectMany(cccwa => cccwa.Availabilities.Select(
                    av => new
                    {
                        ccc = cccwa.ccc,
                        Availability = av.Availability,
                        InShopCalctypeID = cccwa.ccc.BrandColorCollectionInShopCalcType ?? av.Product.InShopCalctypeId ?? brandInShopCalcTypeId
                    }))
                .Where(x => x.Availability == ProductAvailabilityType.RecipeExists
                            || x.InShopCalctypeID == 2
                            || (x.InShopCalctypeID == 3 && x.Availability != ProductAvailabilityType.NonFeasible)
                            || x.InShopCalctypeID == 4)
                .Select(x => x.ccc)
                .Include(ccc => ccc.Color.ColorReflectances.Select(cr => cr.Reflectance))
                .Include(ccc => ccc.ColorCollectionColorNames)
                .Include(ccc => ccc.ColorCollection)
                .Distinct();
        }

        /// <summary>
        /// Groups rows on ColorId, ColorNumberOne and ColorName, plus whichever of ColorNumberTwo
        /// and ColorCollectionId is not ignored, and keeps each group's first row. With neither
        /// flag set, the query is returned untouched.
        /// </summary>
        public static IQueryable<FlattenedColorCollectionColor> DistinctBy(
            this IQueryable<FlattenedColorCollectionColor> colorCollectionColorQuery,
            bool ignoreColorCollection,
            bool ignoreColorNumberTwo)
        {
            if (ignoreColorCollection && ignoreColorNumberTwo)
            {
                return colorCollectionColorQuery
                    .GroupBy(fccc => new { fccc.ColorId, fccc.ColorNumberOne, fccc.ColorName })
                    .Select(g => g.FirstOrDefault());
            }

            if (ignoreColorCollection)
            {
                return colorCollectionColorQuery
                    .GroupBy(fccc => new { fccc.ColorId, fccc.ColorNumberOne, fccc.ColorNumberTwo, fccc.ColorName })
                    .Select(g => g.FirstOrDefault());
            }

            if (ignoreColorNumberTwo)
            {
                return colorCollectionColorQuery
                    .GroupBy(fccc => new { fccc.ColorId, fccc.ColorNumberOne, fccc.ColorCollectionId, fccc.ColorName })
                    .Select(g => g.FirstOrDefault());
            }

            return colorCollectionColorQuery;
        }
    }
}
