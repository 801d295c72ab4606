/*
 * Builds the list of paint mediums for a brand and marks which ones the caller's product filters
 * still leave available. The handler opens that brand's database, builds a query for the
 * specifications of paint medium type that are linked to at least one product, and builds a second
 * query for the brand's products. It narrows the product query by tinting system, color and color
 * collection, then walks the specifications. Each specification becomes one entry, whether or not
 * it is available.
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
    /// This handles the finding paint medium.
    /// </summary>
    public class FindPaintMediumQueryHandler : BrandQueryHandler<FindProductSpecificationQuery, List<PaintMedium>>
    {
        /// <summary>
        /// The paint medium type id.
        /// </summary>
        private const int PaintMediumTypeId = 2;

        /// <summary>
        /// Initializes a new instance of the <see cref="FindPaintMediumQueryHandler"/> class.
        /// </summary>
        /// <param name="brandDbFactory">
        /// The brand Db Factory.
        /// </param>
        public FindPaintMediumQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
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
        /// The result of the <see cref="FindProductSpecificationQuery"/> query.
        /// </returns>
        public override List<PaintMedium> Handle(FindProductSpecificationQuery query)
        {
            // Runs first because the next line dereferences query.Brand.
            query.ThrowArgumentNullIfNull("query");

            // The context is disposed when this block ends, so every deferred query below must run
            // inside it. The loop does this, and the returned list is already materialized.
            using (BrandDbContext context = this.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // This query is deferred until the loop enumerates it. The names are included
                // because the loop reads the first name of each specification.
                IQueryable<ProductSpecification> productSpecifications = context.ProductSpecifications.Include(e => e.Products)
                .Include(e => e.ProductSpecificationNames).Where(e => e.ProductSpecificationTypeId == PaintMediumTypeId

                                                                     // Also says it must have product's relation
                                                                     && e.Products.Any());

                // Nothing runs yet; the Where calls below compose into one SQL query. AsNoTracking
                // suits this read-only availability check.
                IQueryable<Product> products = context.Products.AsNoTracking().Include(r => r.TintingSystem.Shotsize.Unit)
                    .Include(r => r.TintingSystem.Unit).Include(p => p.ProductBasepaints).Include(p => p.InShopCalctype)
                    .Include(p => p.ProductSpecifications).Where(p => p.BrandId == query.Brand.Brand.BrandId);

                // filter
                if (!query.TintingSystems.IsNullOrEmpty())
                {
                    // The tinting system filter is applied only when at least one tinting system
                    // is given.
                    products = ProductFilter.FilterByTintingSystems(products, query.TintingSystems.Select(ts => ts.TintingSystemId));
                }

                // A null or non-positive id leaves the color filter off. For example, ColorId 0
                // keeps every product of the brand.
                if (query.ColorId.HasValue)
                {
                    if (query.ColorId.Value > 0)
                    {
                        products = products.Where(p => p.ColorProductAvailabilities.Any(cpa => cpa.ColorId == query.ColorId));
                    }
                }

                if (query.ColorCollectionId.HasValue)
                {
                    if (query.ColorCollectionId.Value > 0)
                    {
                        products = products.Where(p => p.ProductColorCollections.Any(pcc => pcc.ColorCollectionId == query.ColorCollectionId.Value));
                    }
                }

                var paintMediums = new List<PaintMedium>();

                // Enumerating here sends the specification query to the database.
                foreach (ProductSpecification spec in productSpecifications)
                {
                    var paintMedium = new PaintMedium();
                    // Takes the first name only, and a specification with no names makes First
                    // throw.
                    paintMedium.Name = spec.ProductSpecificationNames.First().Name;
                    // Runs a separate database query for each specification. It is true only when
                    // a filtered product links to this specification's id, so filters that exclude
                    // every linked product list the medium with Available false.
                    paintMedium.Available = products.FirstOrDefault(e => e.ProductSpecifications.Any(x => x.ProductSpecificationId == spec.ProductSpecificationId)) != null;
                    paintMedium.ProductSpecification = spec;
                    paintMediums.Add(paintMedium);
                }

                return paintMediums;
            }
        }
    }
}
