/*
 * Builds the brand's product list from the main brand's database, narrowed step by step by the
 * filters set on the query. Each optional filter wraps the same IQueryable, so all conditions are
 * ANDed into one SQL statement. The statement runs once, at the end, ordered by display order.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Database.Brand.Filters.Products;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class GetRecommendedProductQueryHandler : AsyncBrandQueryHandler<GetRecommendedProductQuery, IList<Product>>
    {
        public GetRecommendedProductQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        public override async Task<IList<Product>> HandleAsync(GetRecommendedProductQuery query)
        {
            query.ThrowArgumentNullIfNull(nameof(query));

            using (var dbContext = this.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // The includes load each product's tinting system units, base paints, in-shop calc
                // type and remark names untracked. Every later filter narrows this brand-scoped
                // query.
                var baseQuery = dbContext.Products.AsNoTracking()
                                         .Include(r => r.TintingSystem.Shotsize.Unit)
                                         .Include(r => r.TintingSystem.Unit)
                                         .Include(p => p.ProductBasepaints)
                                         .Include(p => p.InShopCalctype)
                                         .Include(p => p.Remarks.Select(e => e.RemarkNames))
                                         .Where(p => p.BrandId == query.Brand.Brand.BrandId);

                // The tinting-system filter applies only when the list has entries. A null or
                // empty list leaves products of every tinting system.
                if (!query.TintingSystems.IsNullOrEmpty())
                {
                    baseQuery = ProductFilter.FilterByTintingSystems(baseQuery, query.TintingSystems.Select(ts => ts.TintingSystemId));
                }

                if (query.ColorCollection != null)
                {
                    baseQuery = ProductFilter.FilterByColorCollection(baseQuery, query.ColorCollection);
                    // The recipe and in-shop calculation filter needs both a color collection and
                    // a color. A color without a collection adds no filter.
                    if (query.Color != null)
                    {
                        baseQuery = ProductFilter.FilterByRecipeAvailabiltyAndInShopCalculation(baseQuery, query.Brand.Brand, query.ColorCollection, query.Color.ColorId);
                    }
                }

                // A product passes if any of its specification name rows equals the medium's name.
                // The paint use filter below works the same way, and when both are set a product
                // must match each one.
                if (query.PaintMedium != null)
                {
                    baseQuery = baseQuery.Where(e => e.ProductSpecifications.Any(x => x.ProductSpecificationNames.Any(psn => psn.Name == query.PaintMedium.Name)));
                }

                if (query.PaintUse != null)
                {
                    baseQuery = baseQuery.Where(e => e.ProductSpecifications.Any(x => x.ProductSpecificationNames.Any(psn => psn.Name == query.PaintUse.Name)));
                }

                return await baseQuery
                                 .OrderBy(x => x.DisplayOrder)
                                 .ToListAsync().ConfigureAwait(false);
            }
        }
    }
}
