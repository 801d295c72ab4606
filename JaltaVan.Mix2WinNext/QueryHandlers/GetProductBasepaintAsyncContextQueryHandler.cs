/*
 * Loads one product base paint from the brand database by product id and base paint name, without
 * change tracking.
 */
using System.Data.Entity;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
 
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetProductBasepaintAsyncContextQueryHandler : AsyncContextQueryHandler<BrandDbContext, GetProductBasepaintQueryAsync, Database.Brand.Entities.ProductBasepaint>
    {
        public GetProductBasepaintAsyncContextQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        protected async override Task<Database.Brand.Entities.ProductBasepaint> HandleInternalAsync(BrandDbContext context, GetProductBasepaintQueryAsync query)
        {
            context.ThrowArgumentNullIfNull(nameof(context));
            query.ThrowArgumentNullIfNull(nameof(query));

            // Both the product id and the name must match. The result is null when no base paint
            // fits, and the entity is detached from the context because of AsNoTracking.
            return await context.ProductBasepaints.AsNoTracking()
                .FirstOrDefaultAsync(e => e.ProductId == query.ProductId && e.Name == query.ProductBasepaintName);
        }
    }
}
