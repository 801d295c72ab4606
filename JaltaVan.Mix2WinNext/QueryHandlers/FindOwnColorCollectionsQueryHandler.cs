/*
 * Builds a filtered list of brand color collections from the user database. Each optional query
 * field that is set narrows the query: brand, product, the customer's collections, color and a
 * name substring. The customer's collection IDs are loaded first in a separate query and then used
 * as a filter on the main query. The filtered rows are fetched and then sorted in memory:
 * preferred collections first, then by display order, then by name.
 */
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.User;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class FindOwnColorCollectionsQueryHandler : QueryHandler<UserDbContext, FindOwnColorCollectionsQuery, IList<BrandColorCollection>>
    {
        public FindOwnColorCollectionsQueryHandler(IContextFactory<UserDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        protected override IList<BrandColorCollection> HandleInternal(UserDbContext dbContext, FindOwnColorCollectionsQuery query)
        {
            query.ThrowArgumentNullIfNull(nameof(query));

            //get the set of ownColorCollection to check if the color Collection is own color Collection
            var customerCollections = new List<int>();
            // Without a customer this list stays empty and is never applied, so no customer
            // filtering happens.
            if (query.CustomerId != null)
            {
                customerCollections = dbContext.CustomerColorCollectionColors
                    .Where(cccc => cccc.CustomerId == query.CustomerId.Value)
                    .Select(cccc => cccc.ColorCollectionColor.ColorCollection.ColorCollectionId)
                    .ToList();
            }

            var brandColorCollectionsQuery = dbContext.BrandColorCollections.AsQueryable();

            // A brand ID of zero means no brand filter, so collections of every brand are
            // returned.
            if (query.Brand.Brand.BrandId != 0)
            {
                brandColorCollectionsQuery = brandColorCollectionsQuery.Where(e => e.BrandId == query.Brand.Brand.BrandId).AsQueryable();
            }

            if (query.ProductId != null)
            {
                // Include also loads the product links of the returned collections, and the Where
                // keeps only collections linked to the requested product.
                brandColorCollectionsQuery = brandColorCollectionsQuery.Include(e => e.ColorCollection.ProductColorCollections)
                  .Where(item => item.ColorCollection.ProductColorCollections.Any(product => product.ProductId == query.ProductId));
            }

            if (query.CustomerId != null)
            {
                // Contains on the in-memory ID list is translated by Entity Framework into an IN
                // clause over the customer's collection IDs.
                brandColorCollectionsQuery = brandColorCollectionsQuery.Where(e => customerCollections.Contains(e.ColorCollectionId));
            }

            // From ColorCollection Color Id : 
            // By Extended Palette, same Color can exist under multiple color collection, but IColorCollectionColor is rk_color_collection_id & rk_color_id PK.),
            if (query.ColorId != null)
            {
                brandColorCollectionsQuery = brandColorCollectionsQuery
                  .Where(item => item.ColorCollection.ColorCollectionColors.Any(ccc => ccc.ColorId == query.ColorId));
            }

            if (!string.IsNullOrEmpty(query.BrandColorCollectionName))
            {
                // Collections with a null or empty name are dropped whenever a name filter is
                // given.
                brandColorCollectionsQuery = brandColorCollectionsQuery
                    .Where(item => !string.IsNullOrEmpty(item.Name) && item.Name.Contains(query.BrandColorCollectionName));
            }

            // Sorting happens after ToList, in memory; descending order on IsPreferred puts true
            // before false.
            return brandColorCollectionsQuery.ToList().OrderByDescending(i => i.IsPreferred).ThenBy(i => i.DisplayOrder).ThenBy(i => i.Name).ToList();
        }
    }
}
