/*
 * Builds the list of paint uses for a brand and marks which ones remain available under the
 * caller's filters. The flow matches the paint medium handler, except that it reads specifications
 * of the paint use type. Products can also be narrowed to those carrying a specification named
 * like the chosen paint medium. Availability is matched by specification name rather than by id.
 * Every paint use that is linked to a product gets one entry in the result.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Products;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    using global::JaltaVan.Mix2WinNext.Database.Brand.Filters.Products;

    /// <summary>
    /// This handles the finding paint usage.
    /// </summary>
    public class FindPaintUsageQueryHandler : BrandQueryHandler<FindPaintUsageQuery, List<PaintUse>>
    {
        /// <summary>
        /// The paint use type id.
        /// </summary>
        private const int PAINT_USE_TYPE_ID = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="FindPaintUsageQueryHandler"/> class.
        /// </summary>
        /// <param name="brandDbFactory">
        /// The brand Db Factory.
        /// </param>
        public FindPaintUsageQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        /// <summary>
        /// Gets the information defined in the query.
        /// </summary>
        /// <param name="query">
        /// The query request.
        /// </param>
        /// <returns>
        /// The result of the <see cref="FindPaintUsageQuery"/> query.
        /// </returns>
        public override List<PaintUse> Handle(FindPaintUsageQuery query)
        {
            // Runs first because the next line dereferences query.Brand.
            query.ThrowArgumentNullIfNull("query");

            // All queries must run before the context is disposed at the end of this block, and
            // the loop below does so.
            using (BrandDbContext context = this.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // This query is deferred until the loop. Only paint use specifications that are
                // linked to at least one product are listed.
                IQueryable<ProductSpecification> productSpecifications = context.ProductSpecifications.Include(e => e.Products)
                    .Include(e => e.ProductSpecificationNames).Where(e => e.ProductSpecificationTypeId == PAINT_USE_TYPE_ID

                    // Also says it must have product's relation
                                                                         && e.Products.Any());

                // This query is composed further and only runs inside the Any call of the loop.
                IQueryable<Product> products = context.Products.AsNoTracking().Include(r => r.TintingSystem.Shotsize.Unit)
                    .Include(r => r.TintingSystem.Unit).Include(p => p.ProductBasepaints).Include(p => p.InShopCalctype)
                    .Include(p => p.ProductSpecifications).Where(p => p.BrandId == query.Brand.Brand.BrandId);

                // filter
                if (!query.TintingSystems.IsNullOrEmpty())
                {
                    // The tinting system filter is applied only when tinting systems are given.
                    products = ProductFilter.FilterByTintingSystems(products, query.TintingSystems.Select(ts => ts.TintingSystemId));
                }

                // A null or non-positive color id applies no color filter.
                if (query.ColorId.HasValue)
                {
                    if (query.ColorId.Value > 0)
                    {
                        products = products.Where(p => p.ColorProductAvailabilities.Any(cpa => cpa.ColorId == query.ColorId));    
                    }
                }

                // The same rule applies here: a null or non-positive collection id keeps all
                // collections.
                if (query.ColorCollectionId.HasValue)
                {
                    if (query.ColorCollectionId.Value > 0)
                    {
                        products = products.Where(p => p.ProductColorCollections.Any(pcc => pcc.ColorCollectionId == query.ColorCollectionId));
                    }
                }

                // A product stays only if one of its specifications has a name equal to the chosen
                // medium's name. The match is by name, so a medium from another query still works
                // as long as its Name is set.
                if (query.PaintMedium != null)
                {
                    products = products.Where(
                        e =>
                        e.ProductSpecifications.Any(
                            x => x.ProductSpecificationNames.Any(ppn => ppn.Name == query.PaintMedium.Name)));
                }

                var paintUses = new List<PaintUse>();

                // Enumerating here sends the specification query to the database.
                foreach (ProductSpecification productSpecification in productSpecifications)
                {
                    var paintUse = new PaintUse();
                    // Only the first name is used, and a specification without names makes First
                    // throw.
                    paintUse.Name = productSpecification.ProductSpecificationNames.First().Name;
                    // Runs one database query for each specification, matching on the name just
                    // read. For example, a use named "Interior" is available when any filtered
                    // product has a specification carrying that name.
                    paintUse.Available = products.Any(
                        e =>
                        e.ProductSpecifications.Any(
                            x => x.ProductSpecificationNames.Any(psn => psn.Name == paintUse.Name)));
                    paintUse.ProductSpecification = productSpecification;
                    paintUses.Add(paintUse);
                }

                return paintUses;
            }
        }
    }
}
