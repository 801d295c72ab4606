/*
 * Builds one entry per can size for a product of the query's brand, and each entry lists every
 * base paint offered in that size. Handle collects the product's base paints from the main brand
 * database. It then fetches the can size links of those base paints with their brand can sizes and
 * merges links that share a can size id. Entries keep the order in which their can size is first
 * met.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Entities.Extensions;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Basepaints;
    using Common;

    /// <summary>
    /// The find cansizes with basepaints query handler.
    /// </summary>
    public class FindCansizesWithBasepaintsQueryHandler : BrandQueryHandler<FindCansizesWithBasepaintsQuery, IList<CansizeWithBasePaints>>
    {
        public FindCansizesWithBasepaintsQueryHandler(
            IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        /// <inheritdoc cref="BrandQueryHandler{TQuery,TResult}.Handle"/>
        public override IList<CansizeWithBasePaints> Handle(FindCansizesWithBasepaintsQuery query)
        {
            query.ThrowArgumentNullIfNull(nameof(query));

            var cansizes = new List<CansizeWithBasePaints>();
            using (var context = DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // This stays a deferred query. The id filter below turns into a subquery, and each
                // Where on it inside the loop runs its own database query.
                var basepaints = context.ProductBasepaints
                    .Include(pb => pb.Product)
                    .Where(pb => pb.ProductId == query.Product.ProductId && pb.Product.BrandId == query.Brand.Brand.BrandId);
                var ids = basepaints.Select(e => e.ProductBasepaintId);
                var productBasepaintsize = context.ProductBasepaintCansizes
                    .Where(pbc => ids.Contains(pbc.ProductBasepaintId))
                    .Include(pbc => pbc.Cansize.BrandCansizes);

                foreach (var canSize in productBasepaintsize)
                {
                    // Links are merged on CansizeId. For a can size linked to base paints A and B,
                    // the first link creates an entry with "A" and the second turns it into "A,B".
                    // The CanSize kept is the first link's row.
                    var data = cansizes.FirstOrDefault(e => e.CanSize.CansizeId == canSize.CansizeId);
                    if (data != null)
                    {
                        data.BasePaints += "," + string.Join(",", basepaints.Where(e => e.ProductBasepaintId == canSize.ProductBasepaintId).Select(e => e.Name).ToArray());
                    }
                    else
                    {
                        cansizes.Add(new CansizeWithBasePaints
                        {
                            CanSize = canSize,
                            CanSizeDescription = canSize.Cansize.GetBrandCansizeName(),
                            BasePaints = string.Join(",", basepaints.Where(e => e.ProductBasepaintId == canSize.ProductBasepaintId).Select(e => e.Name).ToArray())
                        });
                    }
                }

                return cansizes;
            }
        }
    }
}
