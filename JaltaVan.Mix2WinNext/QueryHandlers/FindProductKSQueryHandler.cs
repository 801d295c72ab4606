/*
 * Returns the KS record for a base paint, looked up by base paint when one is given and by product
 * otherwise; the result is null if nothing matches.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Data.Entity;
    using System.Threading.Tasks;

    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class FindProductKSQueryHandler : AsyncContextQueryHandler<BrandDbContext, FindProductKSQuery, ProductBasepaintKS>
    {
        public FindProductKSQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory) { }

        protected override Task<ProductBasepaintKS> HandleInternalAsync(BrandDbContext context, FindProductKSQuery query)
        {
            // A given base paint takes priority over the product, and query.Product is only read
            // when no base paint is set.
            if (query.ProductBasepaint != null)
            {
                return context.ProductBasepaintKS.FirstOrDefaultAsync(pbks => pbks.ProductBasepaintId == query.ProductBasepaint.ProductBasepaintId);
            }

            // When a product has several base paints with KS rows, only the first row the database
            // returns is used.
            return context.ProductBasepaintKS.FirstOrDefaultAsync(pbks => pbks != null && pbks.ProductBasepaint.Product.ProductId == query.Product.ProductId);
        }
    }
}
