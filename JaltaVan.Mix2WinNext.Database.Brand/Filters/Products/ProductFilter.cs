/*
 * Chains extra Where conditions onto a product query. Most methods only add a predicate that the
 * database evaluates later. The recipe-availability filter is different: it runs a query at once
 * and returns a filter over the product ids it found.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Filters.Products
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    public static class ProductFilter
    {
        /// <summary>
        /// The first query is executed immediately by ToArray. The returned query then matches
        /// those ids with an IN list. Products with no availability row for colorId are dropped.
        /// brand and colorCollection are dereferenced before any query is built.
        /// </summary>
        public static IQueryable<Entities.Product> FilterByRecipeAvailabiltyAndInShopCalculation(this IQueryable<Entities.Product> productQuery, Entities.Brand brand, BrandColorCollection colorCollection, int colorId)
        {
            var collectionInShopCalctypeId = colorCollection.InShopCalctypeId;
            var brandInshopCalTypeId = brand.InShopCalctypeId;

            // The calc type comes from the collection first, then the product, then the brand.
            // Example: collection null, product 2, brand 3 gives 2. A product is kept if its
            // recipe exists, if the type is AutoMix or Off, or if the type is FastMix and the
            // color is not NonFeasible.
            var matchingProductIds = productQuery.Where(p => p.ColorProductAvailabilities.Any(cpa => cpa.ColorId == colorId))
                .Select(p => new
                {
                    ProductId = p.ProductId,
                    Availability = p.ColorProductAvailabilities.FirstOrDefault(e => e.ColorId == colorId).Availability,
                    InShopCalctypeID = collectionInShopCalctypeId ?? p.InShopCalctypeId ?? brandInshopCalTypeId
                })
                .Where(x => x.Availability == ProductAvailabilityType.RecipeExists ||
                            x.InShopCalctypeID == (int)InShopCalculationType.AutoMix ||
                            (x.InShopCalctypeID == (int)InShopCalculationType.FastMix && x.Availability != ProductAvailabilityType.NonFeasible) ||
                            x.InShopCalctypeID == (int)InShopCalculationType.Off)
                .Select(p => p.ProductId)
                .ToArray();

            return productQuery.Where(p => matchingProductIds.Contains(p.ProductId));
        }

        public static IQueryable<Entities.Product> FilterByColorCollection(this IQueryable<Entities.Product> productQuery, BrandColorCollection colorCollection)
        {
            return productQuery.Where(p => p.ProductColorCollections.Any(pcc => pcc.ColorCollectionId == colorCollection.ColorCollectionId));
        }

        public static IQueryable<Entities.Product> FilterByTintingSystems(this IQueryable<Entities.Product> productQuery, IEnumerable<int> tintingSystemsIds)
        {
            // The id list is translated to an IN clause, so an empty list matches no product.
            return productQuery.Where(p => tintingSystemsIds.Contains(p.TintingSystemId));
        }

        public static IQueryable<Entities.Product> FilterBySpecifications(this IQueryable<Entities.Product> productQuery, IEnumerable<string> specifications)
        {
            if (specifications == null)
            {
                throw new ArgumentNullException("specifications");
            }

            // Materializing the ids once lets EF translate the list and avoids enumerating the
            // caller's sequence twice.
            var specificationsList = specifications.ToList();

            if (specificationsList.Any())
            {
                // A product passes only if every requested name appears on at least one of its
                // specifications. For example, ["A","B"] needs both names. An empty list leaves
                // the query unchanged.
                productQuery = productQuery.Where(p => specificationsList.All(s => p.ProductSpecifications.Any(ps => ps.ProductSpecificationNames.Any(psn => psn.Name == s))));
            }

            return productQuery;
        }

        public static IQueryable<Entities.Product> FilterByName(this IQueryable<Entities.Product> productQuery, string name)
        {
            // A substring match on either name column, translated to LIKE. Whether it is
            // case-sensitive depends on the database collation.
            return productQuery.Where(p => (p.Name != null && p.Name.Contains(name)) || (p.AlternativeName != null && p.AlternativeName.Contains(name)));
        }
    }
}
