/*
 * Returns the first multi-KS record whose base paint belongs to the query's product and whose
 * spectro type's substrate has the query's substrate name, or null if none does; both Product and
 * Substrate must be set.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Data.Entity;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class FindProductMultiKSQueryHandler : AsyncContextQueryHandler<BrandDbContext, FindProductMultiKSQuery, ProductBasepaintMultiKS>
    {
        public FindProductMultiKSQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory) { }

        protected override Task<ProductBasepaintMultiKS> HandleInternalAsync(BrandDbContext context, FindProductMultiKSQuery query)
        {
            return context.ProductBasepaintMultiKS.FirstOrDefaultAsync(
                pbmks => pbmks.ProductBasepaint.ProductId == query.Product.ProductId && pbmks.SpectroType.Substrate.Name == query.Substrate.Name);
        }
    }
}
