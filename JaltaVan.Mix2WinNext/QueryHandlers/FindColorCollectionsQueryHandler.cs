/*
 * Answers a color-collection lookup for one brand by reading two databases. The user database
 * supplies the brand's collections that have a display order. The brand's own database, chosen by
 * the main brand's database name, supplies the collections that are filtered and returned.
 * Optional product, color, name and search filters narrow the brand query, and when a color count
 * is requested, each result's colors are replaced by a capped set read from a flattened view.
 * Results whose names match a user-database entry are flagged as preferred and sorted to the
 * front.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class FindColorCollectionsQueryHandler : BrandQueryHandler<FindColorCollectionsQuery, IList<BrandColorCollection>>
    {
        /// <summary>
        /// Opens the user database, a context separate from the brand database factory that the
        /// base class holds.
        /// </summary>
        private readonly IContextFactory<UserDbContext> _userDbContextFactory;

        public FindColorCollectionsQueryHandler(IContextFactory<BrandDbContext> brandDbFactory, IContextFactory<UserDbContext> dbContextFactory)
            : base(brandDbFactory)
        {
            _userDbContextFactory = dbContextFactory;
        }

        public override IList<BrandColorCollection> Handle(FindColorCollectionsQuery query)
        {
            query.ThrowArgumentNullIfNull(nameof(query));

            IList<BrandColorCollection> alwaysPreferedServicesList;

            using (var userDb = _userDbContextFactory.Create())
            {
                // ToList runs the query before the user context is disposed, so the list stays
                // usable afterwards; only this brand's rows with a display order are kept, and
                // later only their names are used.
                alwaysPreferedServicesList = userDb.BrandColorCollections.AsNoTracking().Where(e => e.DisplayOrder != null && e.BrandId == query.Brand.Brand.BrandId).ToList();
            }

            using (var db = DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                                var bccQueryable = db.BrandColorCollections.Include(bcc => bcc.ColorCollection).AsNoTracking().Where(e => e.BrandId == query.Brand.Brand.BrandId).AsQueryable();

                if (query.ProductId != null)
                {
                    // Keeps collections linked to the requested product; the filters below stack
                    // on this one, so every supplied criterion must hold.
                    bccQueryable = bccQueryable.Include(e => e.ColorCollection.ProductColorCollections).Where(
                        item => item.ColorCollection.ProductColorCollections
                        .Any(product => product.ProductId == query.ProductId));
                }

                if (query.ColorId != null)
                {
                    bccQueryable = bccQueryable.Where(
                        item => item.ColorCollection.ColorCollectionColors
                        .Any(ccc => ccc.ColorId == query.ColorId));
                }

                if (!string.IsNullOrEmpty(query.BrandColorCollectionName))
                {
                    bccQueryable = bccQueryable.Where(
                        item => !string.IsNullOrEmpty(item.Name) && 
                        item.Name.Contains(query.BrandColorCollectionName));
                }

                if (!string.IsNullOrEmpty(query.Search))
                {
                    // Matches the search text as a substring of either Name or ShortName.
                    bccQueryable = bccQueryable.Where(bcc => bcc.Name.Contains(query.Search) || bcc.ShortName.Contains(query.Search));
                }

                // The query runs here, once, with all the chosen filters combined.
                var bccList = bccQueryable.ToList();

                if (query.TakeColors > 0)
                {
                    var brandColorCollectionIds = bccList.Select(bcc => bcc.ColorCollectionId).ToList();

                    // Selects the listed collections, plus any collection whose
                    // CompositeColorCollections1 entries point at one of them.
                    var ccQueryable = db.ColorCollections
                        .Where(ccc => ccc.CompositeColorCollections1.Any(compcc => brandColorCollectionIds.Contains(compcc.ColorCollectionId))
                        || brandColorCollectionIds.Contains(ccc.ColorCollectionId));

                    // For each collection, keeps at most TakeColors color entries whose color has
                    // reflectance data, then flattens them into collection-id and entry-id pairs;
                    // with TakeColors 5 and two collections this gives up to ten pairs.
                    var resultByColorCollectionID = ccQueryable
                        .Select(cc => new { ColorCollectionId = cc.ColorCollectionId, colors = cc.ColorCollectionColors.Where(ccc => ccc.Color.ColorReflectances.Any()).Select(ccc => ccc.ColorCollectionColorId).Take(query.TakeColors) })
                        .SelectMany(combined => combined.colors, (combined, colorCollectionColorId) => new { ColorCollectionId = combined.ColorCollectionId, colorCollectionColorId = colorCollectionColorId }).ToList();

                    var colorCollectionColorIds = resultByColorCollectionID.Select(rccc => rccc.colorCollectionColorId).Distinct().ToList();

                    var result =
                           db.ViewFlattenedColorCollectionColors.Include(ccc => ccc.Color.ColorReflectances.Select(cr => cr.Reflectance))
                           .Where(ccc => colorCollectionColorIds.Contains(ccc.ColorCollectionColorId)).ToList();

                    foreach (var brandColorCollection in bccList)
                    {
                        var found = result.Where(mccc => mccc.BrandColorCollectionId == brandColorCollection.ColorCollectionId);
                        // Overwrites the collection's colors with the matching view rows, each
                        // cast to ColorCollectionColor; a collection with no matching rows ends up
                        // with an empty list.
                        brandColorCollection.ColorCollection.ColorCollectionColors =  found.Cast<ColorCollectionColor>().ToList();
                    }
                }

                // Joins on Name, so a brand collection is marked preferred when any user-database
                // row for the brand has the same name; a name matched twice just sets the flag
                // again.
                foreach (var item in bccList.Join(alwaysPreferedServicesList, bcc => bcc.Name, pcc => pcc.Name, (bcc, pcc) => bcc))
                {
                    item.IsPreferred = true;
                }

                // Orders preferred collections first, then those with a display order before those
                // without, then by display order and by name; for preferred A (order 2),
                // unpreferred B (no order) and preferred C (no order), the result is A, C, B.
                return bccList.OrderByDescending(i => i.IsPreferred).ThenByDescending(i => i.DisplayOrder.HasValue).ThenBy(i => i.DisplayOrder).ThenBy(i => i.Name).ToList();

            }

        }
    }
}
